/*
 * Asks to turn the card with the given key face up.
 */
namespace Solitaire
{
  public class FaceUpCommand : Command
  {
    public readonly CardKey CardKey;

    public FaceUpCommand(CardKey cardKey)
    {
      CardKey = cardKey;
    }
  }
}
