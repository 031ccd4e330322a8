/*
 * Callbacks for one purchase: success, or failure with the store's reason.
 */
using System;
using UnityEngine.Purchasing;

namespace Solitaire
{

public class IAPEventHandler
{
	public Action OnSuccess;
	public Action<PurchaseFailureReason> OnFail;
}

}
