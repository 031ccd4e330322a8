/*
 * A recycle command carries no data; its type alone selects the action.
 */
namespace Solitaire
{
  public class RecycleCommand : Command
  {
  }
}
