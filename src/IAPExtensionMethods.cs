/*
 * Readable tests for a pre-purchase result being Ok and for a failure reason being user
 * cancellation.
 */
using UnityEngine.Purchasing;

namespace Solitaire
{

public static class IAPExtensionMethods
{
	public static bool IsOk( this BeforePurchaseResult thiz )
	{
		return thiz == BeforePurchaseResult.Ok;
	}

	public static bool IsUserCancelled( this PurchaseFailureReason thiz )
	{
		return thiz == PurchaseFailureReason.UserCancelled;
	}
}

}
