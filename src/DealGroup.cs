/*
 * An int-backed enum with no named members; its values come only from casts.
 */
namespace Solitaire
{
  public enum DealGroup : int
  {
  }
}
