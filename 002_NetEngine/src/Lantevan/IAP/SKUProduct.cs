using System.Collections.Generic;

namespace Lantevan.IAP
{
	public class SKUProduct
	{
		/// <summary>
		/// The locale title.
		/// </summary>
		public string title;
		/// <summary>
		/// The price locale.
		/// </summary>
		public string priceLocale;
		/// <summary>
		/// The price.
		/// </summary>
		public float price;
		/// <summary>
		/// The product ID.
		/// </summary>
		public string productID;

		public static SKUProduct FromGP(GooglePlayIAP.SKUDetail sku)
		{
			return new SKUProduct()
			{
				title = sku.title,
				priceLocale = sku.price,
				price = sku.price_amount_micros/1000000.0f,
				productID = sku.productId
			};
		}

		public static SKUProduct FromAppStore(Appstore.SKProduct product)
		{
			return new SKUProduct()
			{
				title = product.localizedTitle,
				priceLocale = product.priceLocale,
				price = product.price,
				productID = product.productIdentifier
			};
		}
	}

	public class ResponseSKUProducts
	{
		public bool success;
		public string error;
		/// <summary>
		/// Starts empty, so it is never null even when nothing is added.
		/// </summary>
		public List<SKUProduct> products=new List<SKUProduct>();
	}
}
