/*
 * An int-backed enum with no named members; its values are cast ints.
 */
namespace Solitaire
{
  public enum FoundIdx : int
  {
  }
}
