/*
 * A tableau index enum; only Invalid, -1, is named, and other values are cast ints.
 */
namespace Solitaire
{
  public enum TableauIdx : int
  {
    Invalid = -1,
  }
}
