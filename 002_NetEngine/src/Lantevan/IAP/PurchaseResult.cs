using UnityEngine;
using System;



namespace Lantevan.IAP
{
	/// <summary>
	/// Purchase result.
	/// </summary>
	public class PurchaseResult
	{
		public PurchaseResult()
		{
		}


		/// <summary>
		/// Product ID
		/// </summary>
		public string productId;

		/// <summary>
		/// Order Id From the store
		/// </summary>
		public String orderId;
		/// <summary>
		/// Pkg Name
		/// </summary>
		public String packageName;
		/// <summary>
		/// Purchase time
		/// </summary>
		public long purchaseTime;
		/// <summary>
		/// Purchase state.0 success
		/// </summary>
		public int purchaseState;
		/// <summary>
		/// Google signature data
		/// </summary>
		public string signatureData;
		/// <summary>
		/// Google signature
		/// </summary>
		public string signature;

		/// <summary>
		/// if ios, the store transaction // if android, the google play purchase result
		/// </summary>
		public object raw;

		/// <summary>
		/// Returns null for null input. Otherwise data is dereferenced, so it must be set. raw
		/// keeps the original Google Play result.
		/// </summary>
		public static PurchaseResult FromGP(GooglePlayIAP.PurchaseResult purchaseResult)
		{
			if (purchaseResult == null)
			{
				return null;
			}

			var purchaseData = purchaseResult.data;

			var result = new PurchaseResult()
			{
				productId=purchaseData.productId,
				orderId=purchaseData.orderId,
				packageName=purchaseData.packageName,
				purchaseTime=purchaseData.purchaseTime,
				purchaseState=purchaseData.purchaseState,
				signatureData=purchaseResult.dataJson,
				signature=purchaseResult.dataSignature,
				raw=purchaseResult
			};

			return result;
		}

		public static PurchaseResult FromAppStore(Appstore.SKPaymentTransaction trans)
		{
			// Any transaction state not listed below stays CANCELLED.
			var state = GooglePlayIAP.PURCHASE_STATE_CANCELLED;
			if (trans.transactionState == Appstore.SKPaymentTransactionState.failed)
				state = GooglePlayIAP.PURCHASE_STATE_CANCELLED;
			else if (trans.transactionState == Appstore.SKPaymentTransactionState.purchased)
				state = GooglePlayIAP.PURCHASE_STATE_PURCHASED;
			else if (trans.transactionState == Appstore.SKPaymentTransactionState.purchasing)
				state = GooglePlayIAP.PURCHASE_STATE_PURCHASING;
			else if (trans.transactionState == Appstore.SKPaymentTransactionState.deferred)
				state = GooglePlayIAP.PURCHASE_STATE_DEFERRED;
			else if (trans.transactionState == Appstore.SKPaymentTransactionState.restored)
				state = GooglePlayIAP.PURCHASE_STATE_RESTORED;
			
			// App Store results carry purchaseTime 0 and an empty signatureData, so neither field
			// can be compared with Google Play results.
			var result = new PurchaseResult()
				{
					productId = trans.productIdentifier,
					orderId = trans.transactionIdentifier,
					packageName = Application.identifier,
					purchaseTime =0,
					purchaseState = state,
					signatureData = string.Empty,
					//the signature holds the transaction receipt
					signature = trans.transactionReceipt,
					raw=trans
				};
			return result;
		}
	}
}
