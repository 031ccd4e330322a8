/*
 * Three orientation values; Auto comes first, so it is the enum's default.
 */
namespace Solitaire {
    public enum UserOrient {
        Auto,
        Landscape,
        Portrait
    }
}
