/*
 * Integer theme key ids: 1 for the detail background and 2 for the close button.
 */
namespace Solitaire {

public static class DeckThemeKeyId {
	public const int DetailBg = 1;
	public const int CloseButton = 2;
}

}
