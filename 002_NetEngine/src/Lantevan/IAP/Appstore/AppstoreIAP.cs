using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Lantevan.IAP.Appstore;
using UnityEngine;

namespace Lantevan.IAP.Appstore
{
	[System.Serializable]
	public class SKProduct
	{
		public string productIdentifier;
		public string localizedDescription;
		public string localizedTitle;
		public string contentVersion;
		public string contentLengths;
		public float price;
		public string priceLocale;
	}

	[System.Serializable]
	public class ResponseProducts
	{
		public string[] invalidProductIdentifiers;

		public List<SKProduct> products;
	}

	[System.Serializable]
	public class SKPaymentTransaction
	{
		public SKPaymentTransactionState transactionState;
		public string transactionIdentifier;
		public string productIdentifier;
		public string transactionReceipt;
		public SKError errorCode;
	}

	public static class AppstoreIAP
	{

#if UNITY_IPHONE
		[DllImport("__Internal", EntryPoint = "unity_iap_getProducts")]
		static extern void unity_iap_getProducts(string json);

		[DllImport("__Internal", EntryPoint = "unity_iap_setup")]
		static extern void unity_iap_setup(string gameObjectName);

		[DllImport("__Internal", EntryPoint = "unity_iap_regTransactionObserver")]
		static extern void unity_iap_regTransactionObserver();

		[DllImport("__Internal", EntryPoint = "unity_iap_launchPurchase")]
		static extern void unity_iap_launchPurchase(string productID);

		[DllImport("__Internal", EntryPoint = "unity_iap_consume")]
		static extern void unity_iap_consume(string transactionID);

		[DllImport("__Internal", EntryPoint = "unity_iap_restorePurchases")]
		static extern void unity_iap_restorePurchases();

		[DllImport("__Internal", EntryPoint = "unity_iap_getTransactions")]
		static extern string unity_iap_getTransactions();
#endif
		static List<Action<ResponseProducts>> _onGetProductsCallbacks = new List<Action<ResponseProducts>>();
		static bool _initialized = false;

		public static event Action<SKPaymentTransaction> onPurchaseCompleted;
		public static event Action<SKPaymentTransaction> onConsumeCompleted;
		public static event Action<string> onRestoreFinished;

		internal static void CompletePurchase(SKPaymentTransaction ta)
		{
			if (onPurchaseCompleted != null)
			{
				onPurchaseCompleted(ta);
			}
		} 

		internal static void PopEmitResponseProcuts(ResponseProducts products)
		{
			_onGetProductsCallbacks[0](products);
			_onGetProductsCallbacks.RemoveAt(0);
		}

		internal static void EmitConsumeCompleted(SKPaymentTransaction trans)
		{
			if (onConsumeCompleted != null)
			{
				onConsumeCompleted(trans);
			}
		}

		internal static void EmitRestoreCompleted(string error)
		{
			
			if (onRestoreFinished != null)
			{
				onRestoreFinished(error);
			}

		}

		public static void RegTransactionObserver()
		{
#if UNITY_IPHONE
			unity_iap_regTransactionObserver();
#endif
		}

		public static void RestorePurchases()
		{
#if UNITY_IPHONE
			unity_iap_restorePurchases();
#endif
		}


		public static void QueryProductsFromStore(List<string> productIDs, Action<ResponseProducts> onGetProducts)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			for (int i = 0; i < productIDs.Count; i++)
			{
				sb.Append("\"" + productIDs[i] + "\"");
				if (i != productIDs.Count - 1)
				{
					sb.Append(",");
				}
			}
			sb.Append("]");
			string json = sb.ToString();

#if UNITY_IPHONE
			unity_iap_getProducts(json);
#endif
			_onGetProductsCallbacks.Add(onGetProducts);
		}


		public static ResponsePaymentQueueUpdate GetTransactions()
		{
#if UNITY_IPHONE
			string json = unity_iap_getTransactions();
			Debug.Log(json);
			return JsonUtility.FromJson<ResponsePaymentQueueUpdate>(json);
#else
		return null;
#endif
		}

		public static void Setup()
		{
			if (_initialized)
			{
				return;
			}
			_initialized = true;

			var go = new GameObject("__AppStoreMessageReceiver");
			go.AddComponent<AppStoreMessageReceiver>();

#if UNITY_IPHONE
			unity_iap_setup("__AppStoreMessageReceiver");
#endif
		}

		public static void LaunchPurchase(string productID)
		{
#if UNITY_IPHONE
			unity_iap_launchPurchase(productID);
#endif
		}

		public static void Consume(string transactionID)
		{
#if UNITY_IPHONE
			unity_iap_consume(transactionID);
#endif
		}

	}


	public class AppStoreMessageReceiver : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void productsRequest(string response)
		{
			ResponseProducts ret = JsonUtility.FromJson<ResponseProducts>(response);
			AppstoreIAP.PopEmitResponseProcuts(ret);
		}

		void paymentQueueUpdatedTransactions(string response)
		{
			ResponsePaymentQueueUpdate update = JsonUtility.FromJson<ResponsePaymentQueueUpdate>(response);

			foreach (var trans in update.transactions)
			{
				switch (trans.transactionState)
				{
					case SKPaymentTransactionState.purchasing:
						break;

					case SKPaymentTransactionState.purchased:
						AppstoreIAP.CompletePurchase(trans);
						break;

					case SKPaymentTransactionState.failed:
						AppstoreIAP.CompletePurchase(trans);
						break;

					case SKPaymentTransactionState.restored:
						AppstoreIAP.CompletePurchase(trans);
						break;
				}
			}
		}

		void paymentQueueRemovedTransactions(string response)
		{
			ResponsePaymentQueueUpdate update = JsonUtility.FromJson<ResponsePaymentQueueUpdate>(response);

			foreach (var trans in update.transactions)
			{
				if (trans.transactionState == SKPaymentTransactionState.purchased
					|| trans.transactionState == SKPaymentTransactionState.restored)
				{
					AppstoreIAP.EmitConsumeCompleted(trans);
				}
			}
		}

		void paymentQueueRestoreCompletedTransactionsFinished(string p)
		{
			AppstoreIAP.EmitRestoreCompleted(null);
		}

		void paymentQueueRestoreCompletedTransactionsFailedWithError(string err)
		{
			AppstoreIAP.EmitRestoreCompleted(err);
		}


	}

	public class ResponsePaymentQueueUpdate
	{

		public List<SKPaymentTransaction> transactions;
	}
}
