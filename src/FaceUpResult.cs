/*
 * Reports which card key a face-up command turned over.
 */
namespace Solitaire
{
  public class FaceUpResult : CommandResult
  {
    public readonly CardKey CardKey;

    public FaceUpResult(CardKey cardKey)
    {
      CardKey = cardKey;
    }
  }
}
