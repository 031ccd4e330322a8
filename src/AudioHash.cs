/*
 * An int-backed enum with no named members, so its values are cast ints.
 */
namespace Solitaire
{
    public enum AudioHash : int
    {
    }
}
