/*
 * Invalid and Null share the value -1, and First and I00 share the value 0.
 */
namespace Solitaire
{
  /// <summary>
  /// pileの中の位置。0が一番下
  /// </summary>
  public enum PileIdx : int
  {
    Invalid = -1,
    Null = -1,
    First = 0,
    I00 = 0,
  }
}
