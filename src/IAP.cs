/*
 * Wraps Unity IAP in a singleton store listener. RequestInitialize registers the fixed consumable
 * products, and OnInitialized keeps the controller and caches each product's localized price. A
 * failed init sets a retry time that Update acts on 30 unscaled seconds later, so Update must be
 * called every frame for retries to happen. RequestPurchase allows one purchase at a time by
 * holding the caller's handler; ProcessPurchase or OnPurchaseFailed clears it and then calls the
 * success or failure callback.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Solitaire
{

public class IAP : IStoreListener
{
	const float _retryInitializeDelay = 30f;

	static readonly string[] _productIds = { "gasha.10", "buynow.deck", "buynow.item", "frame.complete" };

	public static IAP Inst { get; } = new IAP();

	IStoreController _controller;
	bool _initializing;
	float? _retryInitializeAt;
	IAPEventHandler _handler;

	public void RequestInitialize()
	{
		// Returns early when a controller exists or an init is running, so repeated calls,
		// including the ones from RequestPurchase, start at most one init.
		if ( _controller != null || _initializing ) { return; }

		_initializing = true;
		// Clears any pending retry so that Update does not start another init while this attempt
		// runs.
		_retryInitializeAt = null;

		var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );
		foreach ( var id in _productIds ) {
			builder.AddProduct( id, ProductType.Consumable );
		}
		UnityPurchasing.Initialize( this, builder );
	}

	public void Update()
	{
		if ( _retryInitializeAt.HasValue && Time.unscaledTime >= _retryInitializeAt.Value ) {
			RequestInitialize();
		}
	}

	public BeforePurchaseResult RequestPurchase( string productId, string payload, IAPEventHandler handler )
	{
		// The checks run in this order. With no controller yet, the call starts init and returns
		// NotYetInited, so the caller has to try again later.
		if ( handler == null ) { return BeforePurchaseResult.NoEventHandler; }
		if ( _controller == null ) {
			RequestInitialize();
			return BeforePurchaseResult.NotYetInited;
		}
		if ( Application.internetReachability == NetworkReachability.NotReachable ) { return BeforePurchaseResult.NetworkNotReachable; }
		if ( _handler != null ) { return BeforePurchaseResult.OtherPurchaseInProgress; }

		var product = _controller.products.WithID( productId );
		if ( product == null ) {
			Debug.LogError( "product not found: " + productId );
			return BeforePurchaseResult.ProductNotFound;
		}

		// The stored handler also acts as the in-progress flag; it stays set until the store calls
		// back with success or failure.
		_handler = handler;
		_controller.InitiatePurchase( product, payload );
		return BeforePurchaseResult.Ok;
	}

	public void OnInitialized( IStoreController controller, IExtensionProvider extensions )
	{
		_initializing = false;
		_controller = controller;
		Debug.Log( "IAP initialized: " + controller.products.all.Length + " products" );
		foreach ( var product in controller.products.all ) {
			IAPPriceCache.Set( product.definition.id, product.metadata.localizedPriceString );
		}
	}

	public void OnInitializeFailed( InitializationFailureReason error )
	{
		Debug.LogWarning( "IAP initialize failed: " + error );
		_initializing = false;
		_retryInitializeAt = Time.unscaledTime + _retryInitializeDelay;
	}

	public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs e )
	{
		var handler = _handler;
		// The field is cleared before the callback runs, so the callback can start a new purchase.
		_handler = null;
		if ( handler == null ) {
			Debug.LogError( "no handler for purchase: " + e.purchasedProduct.definition.id );
			// Complete is returned even when no handler exists, so the store treats the purchase
			// as finished.
			return PurchaseProcessingResult.Complete;
		}

		handler.OnSuccess.CheckAndCall();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed( Product product, PurchaseFailureReason reason )
	{
		var handler = _handler;
		_handler = null;
		if ( handler == null ) { return; }

		handler.OnFail.CheckAndCall( reason );
	}
}

}
