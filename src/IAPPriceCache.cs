/*
 * Caches localized prices by product id. A null or empty price is ignored and any earlier value is
 * kept; an unknown id returns the caller's default.
 */
using System.Collections.Generic;

namespace Solitaire
{

public static class IAPPriceCache
{
	static readonly Dictionary<string, string> _prices = new Dictionary<string, string>();

	public static void Set( string productId, string price )
	{
		if ( string.IsNullOrEmpty( price ) ) { return; }
		_prices[productId] = price;
	}

	public static string GetOrDefault( string productId, string defaultPrice )
	{
		return _prices.GetOrDefault( productId, defaultPrice );
	}
}

}
