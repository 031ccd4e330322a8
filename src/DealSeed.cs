/*
 * A uint-backed enum with no named members; its values are cast from uint.
 */
namespace Solitaire
{
  public enum DealSeed : uint
  {
  }
}
