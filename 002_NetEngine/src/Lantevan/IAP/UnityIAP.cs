/*
 * Wraps the GooglePlayIAP billing bridge in a static API for purchasing, consuming, querying
 * products and listing owned purchases. The static constructor subscribes to GooglePlayIAP's
 * events, converts each raw result with PurchaseResult.FromGP and re-raises it through
 * UnityIAPBehaviour.Get.Run, so subscribers run later inside that behaviour's Update on the main
 * thread. PendingProducts must be called before Purchase, because it stores the IAPConfig that
 * Purchase looks up. It queries in-app and subscription SKUs on worker threads, fills the product
 * cache and merges both answers into one callback, while PendingTransactions pages through owned
 * purchases synchronously.
 */
using Lantevan.IAP.Appstore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Lantevan.IAP
{
    public class UnityIAP
    {


        /// <summary>
        /// Collects purchases from every page of both product types into one list. success stays
        /// false until a pass reaches its last page without error.
        /// </summary>
        public class PendingTransactionResult
        {
            public bool success;
            public string error;
            public System.Collections.Generic.List<Lantevan.IAP.PurchaseResult> purchases = new System.Collections.Generic.List<PurchaseResult>();

            /// <summary>
            /// Each read builds a new array from the list.
            /// </summary>
            public PurchaseResult[] purchasesArray { get { return purchases.ToArray(); } }
        }

        /// <summary>
        /// These callbacks are invoked from UnityIAPBehaviour's Update on the main thread, not on
        /// the thread that raised the billing event.
        /// </summary>
        public static System.Action onServiceConnected;
        public static System.Action<PurchaseResult> onPurchaseCompleted;
        public static System.Action<int, PurchaseResult, string> onPurchaseFailed;
        public static System.Action<PurchaseResult> onConsumeSuccess;
        public static System.Action<int, PurchaseResult, string> onConsumeFailed;


        public static System.Action<string> onRestoreCompleted;

        /// <summary>
        /// Keyed by productId. It is written only inside Run callbacks on the main thread, and a
        /// later query for the same id replaces the earlier entry.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, SKUProduct> _productsCache = new System.Collections.Generic.Dictionary<string, SKUProduct>();

        /// <summary>
        /// Set by PendingProducts, and Purchase reads it without a null check, so Purchase needs
        /// PendingProducts to have run first.
        /// </summary>
        private static IAPConfig _iapConfig;

        /// <summary>
        /// Runs once, before the first use of the type. The try keeps a failure while subscribing
        /// to GooglePlayIAP from escaping as a type-initialization error; the failure is logged
        /// instead.
        /// </summary>
        static UnityIAP()
        {
            try
            {
                GooglePlayIAP.onServiceConnected += () =>
                {
                    OnServiceConnected();

                };

                GooglePlayIAP.onPurchaseCompleted += (result) =>
                {
                    OnPurchaseCompleted(PurchaseResult.FromGP(result));
                };
                GooglePlayIAP.onPurchaseFailed += (errorCode, result, err) =>
                {
                    OnPurchaseFailed(errorCode, PurchaseResult.FromGP(result), err);
                };
                GooglePlayIAP.onConsumeFailed += (resultCode, result, err) =>
                {
                    OnConsumeFailed(resultCode, PurchaseResult.FromGP(result), err);
                };
                GooglePlayIAP.onConsumeSuccess += (result) =>
                {
                    OnConsumeSuccess(PurchaseResult.FromGP(result));
                };
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void RestorePurchases()
        {
        }



        /// <summary>
        /// The store type string comes from the config item's enum name: ProductType.InApp becomes
        /// "inapp" and Subs becomes "subs", the same strings PendingProducts sends.
        /// </summary>
        public static void Purchase(string productID,string developerPayload)
        {
            var iapItem = _iapConfig.GetItem(productID);
            if(iapItem==null)
            {
                // Ids absent from the config are rejected here, before anything reaches the store.
                throw new Exception("Can not find iapConfig by productID = " + productID);
            }
            var productType = iapItem.type.ToString().ToLower();

            GooglePlayIAP.LaunchPurchase(productID, productType, developerPayload);
        }

        public static void Consume(PurchaseResult purchase)
        {
            // The as cast yields null when raw holds something other than a
            // GooglePlayIAP.PurchaseResult.
            GooglePlayIAP.ConsumeProduct(purchase.raw as GooglePlayIAP.PurchaseResult);
        }

 


        /// <summary>
        /// Blocks the caller and reads only the first page, because it passes a null continuation
        /// token. PendingTransactions follows the tokens to later pages.
        /// </summary>
        public static PurchaseResult[] GetPurchases(string productType)
        {
            List<PurchaseResult> results = new List<PurchaseResult>();

            var rsp = GooglePlayIAP.getPurchases(productType, null);

            foreach (var p in rsp.purchases)
            {
                results.Add(PurchaseResult.FromGP(p));
            }

            return results.ToArray();
        }

        /// <summary>
        /// Runs the blocking getSkuDetails call on a thread-pool thread, then queues the handling
        /// onto the main thread with Run. onCompleted therefore always runs on the main thread, and
        /// it never runs at all if getSkuDetails throws, since that exception is only logged.
        /// </summary>
        public static void QueryProductsFromStore(string[] skuIDs, string skuType, OnGetSKUProducts onCompleted)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                // Thread-pool threads are not attached to the Java VM, so JNI calls need this
                // attach, and the finally block detaches again even after an error.
                AndroidJNI.AttachCurrentThread();
                try
                {
                    var rsp =  GooglePlayIAP.getSkuDetails(skuIDs.ToList(), skuType);
                    // Cache updates happen inside Run, which keeps every access to _productsCache
                    // on the main thread.
                    UnityIAPBehaviour.Get.Run(() =>
                             {
                                 ResponseSKUProducts r = null;
                                 if (rsp.result == GooglePlayIAP.BillingResultCode.BILLING_RESPONSE_RESULT_OK)
                                 {
                                     List<SKUProduct> products = new List<SKUProduct>();
                                     foreach (var d in rsp.details)
                                     {
                                         var p = SKUProduct.FromGP(d);
                                         products.Add(p);
                                         if (_productsCache.ContainsKey(d.productId))
                                         {
                                             _productsCache[d.productId] = p;
                                         }
                                         else
                                         {
                                             _productsCache.Add(d.productId, p);
                                         }
                                     }

                                     r = new ResponseSKUProducts()
                                     {
                                         success = true,
                                         products = products
                                     };

                                 }
                                 else
                                 {
                                     r = new ResponseSKUProducts()
                                     {
                                         success = false,
                                         error = rsp.result.ToString()
                                     };
                                     // The error text is the name of the billing result code.
                                     Debug.LogErrorFormat("QueryProductsFromStore Error: {0},skuType:{1}", rsp.result.ToString(), skuType);
                                 }

                                 onCompleted(r);
                             });
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    AndroidJNI.DetachCurrentThread();
                }
            });

        }

        /// <summary>
        /// Returns null for an unknown id, including every id before the first query completes.
        /// </summary>
        public static SKUProduct GetProduct(string productID)
        {
            if (_productsCache.ContainsKey(productID))
            {
                return _productsCache[productID];
            }
            return null;
        }

        public static bool HasProduct(string productId)
        {
            return _productsCache.ContainsKey(productId);
        }

        /// <summary>
        /// Each raiser checks for subscribers when the event arrives and defers the actual call to
        /// the next Update.
        /// </summary>
        private static void OnServiceConnected()
        {
            if (onServiceConnected != null)
            {
                UnityIAPBehaviour.Get.Run(() => { onServiceConnected(); });
            }

        }

        private static void OnPurchaseCompleted(PurchaseResult data)
        {
            if (onPurchaseCompleted != null)
            {
                UnityIAPBehaviour.Get.Run(() => { onPurchaseCompleted(data); });

            }
        }

        private static void OnPurchaseFailed(int errorCode, PurchaseResult data, string err)
        {
            if (onPurchaseFailed != null)
            {
                UnityIAPBehaviour.Get.Run(() =>
                {
                    onPurchaseFailed(errorCode, data, err);
                });

            }
        }

        private static void OnConsumeSuccess(PurchaseResult data)
        {
            if (onConsumeSuccess != null)
            {
                UnityIAPBehaviour.Get.Run(() =>
                {
                    onConsumeSuccess(data);
                });

            }
        }

        private static void OnConsumeFailed(int resultCode, PurchaseResult data, string err)
        {
            if (onConsumeFailed != null)
            {
                UnityIAPBehaviour.Get.Run(() => { onConsumeFailed(resultCode, data, err); });

            }
        }

        public static void Connect()
        {
            GooglePlayIAP.Connect();
        }

        public static bool isConnected
        {
            get
            {
                return GooglePlayIAP.isServiceConnected;
            }
        }

        private void AssertIAPConfig()
        {
            bool assert = _iapConfig != null;

            if(assert)
            {
                return;
            }
        }

        /// <summary>
        /// Stores the config, then issues one query per product type, and step counts the answers
        /// so that onDone fires once, after the second. Example: if the in-app query fails with "A"
        /// and the subs query fails with "B", onDone gets success false and error "A\nB". If both
        /// succeed, products holds the in-app products followed by the subs products.
        /// </summary>
        public static void PendingProducts(IAPConfig config, OnGetSKUProducts onDone)
        {

            _iapConfig = config;
            var result = new ResponseSKUProducts() { success = true };
            var stepCount = 0;
            var step = new System.Action<ResponseSKUProducts>((rsp) =>
              {
                  if (rsp.success)
                  {
                      result.products.AddRange(rsp.products);
                  }
                  else
                  {
                      result.success = false;
                      if (!string.IsNullOrEmpty(rsp.error))
                      {
                          if (result.error == null)
                          {
                              result.error = rsp.error;
                          }
                          else
                          {
                              result.error += "\n" + rsp.error;
                          }
                      }

                  }
                  ++stepCount;
                  // If a store query throws on its worker thread, its step never runs, the count
                  // stops at 1 and onDone is never called.
                  if (stepCount == 2)
                  {
                      onDone(result);
                  }

              });

            var inAppIds = config.items.Where(arg => arg.type == ProductType.InApp).Select(arg => arg.productID).ToArray();
            if (inAppIds.Length > 0)
            {

                QueryProductsFromStore(inAppIds, "inapp", (rsp) =>
                {
                    step(rsp);
                });
            }
            else
            {

                // With no ids of a type, step runs synchronously. A config with no items therefore
                // calls onDone before PendingProducts returns.
                step(new ResponseSKUProducts() { success = true });
            }
            var subIds = config.items.Where(arg => arg.type == ProductType.Subs).Select(arg => arg.productID).ToArray();
            if (subIds.Length > 0)
            {

                QueryProductsFromStore(subIds, "subs", (rsp) =>
                {
                    step(rsp);
                });
            }
            else
            {
                step(new ResponseSKUProducts() { success = true });
            }

        }

        /// <summary>
        /// Recurses once per page while the store returns a continuation token, and sets success
        /// only after the last page. On an error it stops with success false, keeping the purchases
        /// already collected.
        /// </summary>
        private static void PendingTransactionsAllAndroid(string type, string continueToken, PendingTransactionResult result)
        {
            var rsp = GooglePlayIAP.getPurchases(type, continueToken);
            if (rsp.success)
            {
                foreach (var p in rsp.purchases)
                {
                    result.purchases.Add(PurchaseResult.FromGP(p));
                }

                if (!string.IsNullOrEmpty(rsp.continueToken))
                {
                    PendingTransactionsAllAndroid(type, rsp.continueToken, result);
                }
                else
                {
                    result.success = true;
                }
            }
            else
            {
                result.success = false;
                result.error = rsp.error;
            }
        }


        /// <summary>
        /// Blocks the calling thread. Subscriptions are read only if every in-app page succeeded.
        /// For example, two in-app pages and one subs page make three getPurchases calls and
        /// produce one combined list.
        /// </summary>
        public static PendingTransactionResult PendingTransactions()
        {

            PendingTransactionResult result = new PendingTransactionResult();

            PendingTransactionsAllAndroid("inapp", null, result);

            if (result.success)
            {

                PendingTransactionsAllAndroid("subs", null, result);
            }
            return result;
        }
    }
}
