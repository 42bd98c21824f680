using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lantevan.IAP
{
    /// <summary>
    /// Static bridge to a Java billing plugin through JNI, with all state shared across the
    /// process. Connect must report a connection before queries, purchases or consumes run. Until
    /// then AssertServiceAvaliable throws.
    /// </summary>
    public class GooglePlayIAP
    {
        private const string UNITY_PLAYER_CLASS = "com.unity3d.player.UnityPlayer";
        private const string ACT_CURRENT = "currentActivity";
        private const string Classname_UnityIAP = "com.lantevan.unityiap.UnityIAP";
        private const string Classname_UnityIAPListener = "com.lantevan.unityiap.UnityIAPListener";
        private const string ArrayList = "java.util.ArrayList";
        private const string Bundle = "android.os.Bundle";
        private const string Intent = "android.content.Intent";
        /// <summary>
        /// Passed to startIntentSenderForResult. onActivityResult ignores every other request code,
        /// so both places must use this same value.
        /// </summary>
        private const int DEFAULT_REQUEST_CODE = 1001;
        /// <summary>
        /// Maximum number of IDs sent in one getSkuDetails call. Longer lists are split into
        /// batches of this size.
        /// </summary>
        private const int BATCH_COUNT = 20;
        public const string TYPE_INAPP = "inapp";

        /// <summary>
        /// PURCHASED is 0 and the other states start at 1001. FromAppStore maps App Store
        /// transaction states onto these values.
        /// </summary>
        public const int PURCHASE_STATE_PURCHASED = 0;
        public const int PURCHASE_STATE_CANCELLED = 1001;
        public const int PURCHASE_STATE_PURCHASING = 1002;
        public const int PURCHASE_STATE_DEFERRED = 1003;
        public const int PURCHASE_STATE_RESTORED = 1004;

        /// <summary>
        /// Read from android.app.Activity in the static constructor. It stays -1 if that read
        /// throws, and -1 is also Android's value for RESULT_OK.
        /// </summary>
        private static int RESULT_OK;
        private static AndroidJavaObject _activity;
        private static AndroidJavaClass _classUnityIAP;
        private static bool _connecting;
        private static bool _serviceConnected;
        private static string _packageName;

        static GooglePlayIAP()
        {
            RESULT_OK = -1;
            try
            {
                var activityClass = new AndroidJavaClass("android.app.Activity");
                RESULT_OK = activityClass.GetStatic<int>("RESULT_OK");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static event Action onServiceConnected;
        public static event Action<PurchaseResult> onPurchaseCompleted;
        public static event Action<int, PurchaseResult, string> onPurchaseFailed;
        public static event Action<PurchaseResult> onConsumeSuccess;
        public static event Action<int, PurchaseResult, string> onConsumeFailed;

        /// <summary>
        /// Cached from UnityPlayer.currentActivity on first access and not refreshed afterwards.
        /// </summary>
        public static AndroidJavaObject activity
        {
            get
            {
                if (_activity == null)
                {
                    using (var actClass = new AndroidJavaClass(UNITY_PLAYER_CLASS))
                    {
                        _activity = actClass.GetStatic<AndroidJavaObject>(ACT_CURRENT);
                    }
                }

                return _activity;
            }
        }

        /// <summary>
        /// Created on first access and kept for the life of the process.
        /// </summary>
        public static AndroidJavaObject ClassUnityIAP
        {
            get
            {
                if (_classUnityIAP == null)
                {
                    _classUnityIAP = new AndroidJavaClass(Classname_UnityIAP);
                }

                return _classUnityIAP;
            }
        }

        /// <summary>
        /// Calls made while connecting or after connecting are only logged. The listener is set
        /// before connect so the plugin has a target for the connected callback.
        /// </summary>
        public static void Connect()
        {
            try
            {
                if (isConnecting)
                {
                    Debug.LogError("[UnityIAP] Connecting Service Now. Do not Call More");
                    return;
                }

                if (isServiceConnected)
                {
                    Debug.LogError("[UnityIAP] Aleady Connected Billing Service. Do not Call More");
                    return;
                }

                ClassUnityIAP.CallStatic("setListener", new UnityIAPListener(OnServiceConneted));
                ClassUnityIAP.CallStatic("connect", activity);
                // Set only after both Java calls return. If either call throws, the flag stays
                // false and Connect can be retried.
                _connecting = true;
                // Every later service call sends this package name. It stays null until Connect
                // gets this far.
                _packageName = Application.identifier;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Fetched from the plugin on every access, not cached.
        /// </summary>
        public static AndroidJavaObject service => ClassUnityIAP.CallStatic<AndroidJavaObject>("getService");

        /// <summary>
        /// JsonUtility maps by field name, so these names must match the keys of the purchase JSON.
        /// </summary>
        [Serializable]
        public class PurchaseData
        {
            public bool autoRenewing;
            public string orderId;
            public string packageName;
            public string productId;
            public long purchaseTime;
            public int purchaseState;
            public string developerPayload;
            public string purchaseToken;
        }

        public enum BillingResultCode
        {
            BILLING_RESPONSE_RESULT_OK = 0,
            BILLING_RESPONSE_RESULT_USER_CANCELED = 1,
            BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE = 2,
            BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3,
            BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4,
            BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 5,
            BILLING_RESPONSE_RESULT_ERROR = 6,
            BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7,
            BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8
        }

        /// <summary>
        /// Keeps the raw JSON and its signature beside the parsed data, so both are passed on
        /// exactly as received.
        /// </summary>
        public class PurchaseResult
        {
            public PurchaseData data;
            public string dataJson;
            public string dataSignature;
        }

        private static bool CompletePurchase(PurchaseResult result)
        {
            if (onPurchaseCompleted != null)
                onPurchaseCompleted(result);
            return true;
        }

        /// <summary>
        /// Field names, including the snake_case ones, must match the keys in each DETAILS_LIST
        /// entry for JsonUtility to fill them.
        /// </summary>
        [Serializable]
        public class SKUDetail
        {
            public string productId;
            public string type;
            public string price;
            public long price_amount_micros;
            public string price_currency_code;
            public string title;
            public string description;
        }

        public class ResponseSKUDetails
        {
            public BillingResultCode result;
            public List<SKUDetail> details = new List<SKUDetail>();
        }

        /// <summary>
        /// IDs are sent in batches. For example, 45 IDs give ceil(45/20) = 3 calls, of 20, 20 and 5
        /// IDs. The first non-OK batch stops the loop and returns its code with details from
        /// earlier batches only. An empty list makes no call and returns OK with no details. A
        /// missing connection throws out of this method.
        /// </summary>
        public static ResponseSKUDetails getSkuDetails(List<string> skuIDs, string skuType = TYPE_INAPP)
        {
            var result = new ResponseSKUDetails();
            result.result = BillingResultCode.BILLING_RESPONSE_RESULT_OK;

            var idListGroup = new List<List<string>>();
            var count = Mathf.CeilToInt(skuIDs.Count / (float) BATCH_COUNT);
            for (var i = 0; i < count; i++)
            {
                var group = new List<string>();
                for (var k = i * BATCH_COUNT; k < i * BATCH_COUNT + BATCH_COUNT; k++)
                {
                    if (k >= skuIDs.Count) break;
                    var item = skuIDs[k];
                    group.Add(item);
                }

                var response = getSkuDetailsOnetime(group, skuType);
                Debug.LogFormat("getSkuDetails batch = {0},count = {1},result = {2},", i, group.Count, response.result);
                if (response.result == BillingResultCode.BILLING_RESPONSE_RESULT_OK)
                {
                    result.details.AddRange(response.details);
                }
                else
                {
                    result.result = response.result;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// The leading 3 is the billing API version. Every service call in this class passes the
        /// same value.
        /// </summary>
        private static ResponseSKUDetails getSkuDetailsOnetime(List<string> skuIDs, string skuType = TYPE_INAPP)
        {
            AssertServiceAvaliable();

            var list = new AndroidJavaObject(ArrayList);
            foreach (var id in skuIDs)
            {
                list.Call<bool>("add", id);
            }

            var querySkus = new AndroidJavaObject(Bundle);
            // ITEM_ID_LIST is the bundle key the service reads the requested IDs from.
            querySkus.Call("putStringArrayList", "ITEM_ID_LIST", list);

            var skuDetails = service.Call<AndroidJavaObject>("getSkuDetails", 3, _packageName, skuType, querySkus);

            var code = (BillingResultCode) skuDetails.Call<int>("getInt", "RESPONSE_CODE");

            var result = new ResponseSKUDetails()
            {
                result = code,
                details = new List<SKUDetail>()
            };

            if (code == BillingResultCode.BILLING_RESPONSE_RESULT_OK)
            {
                var responseList = skuDetails.Call<AndroidJavaObject>("getStringArrayList", "DETAILS_LIST");
                for (var i = 0; i < responseList.Call<int>("size"); i++)
                {
                    var thisResponse = responseList.Call<string>("get", i);
                    var d = JsonUtility.FromJson<SKUDetail>(thisResponse);
                    result.details.Add(d);
                }
            }

            return result;
        }

        public class ResponseGetPurchases
        {
            public List<PurchaseResult> purchases = new List<PurchaseResult>();
            public string continueToken;
            public string error;
            public bool success;
        }

        /// <summary>
        /// Returns one page of purchases. A non-null continueToken means more remain and should be
        /// passed back in to fetch the next page. This method never throws: failures come back as
        /// success = false with an error message.
        /// </summary>
        public static ResponseGetPurchases getPurchases(string productType, string continueToken = null)
        {
            var result = new ResponseGetPurchases();
            try
            {
                AssertServiceAvaliable();
                var purchases = service.Call<AndroidJavaObject>("getPurchases", 3, _packageName, productType,
                    continueToken);
                var code = purchases.Call<int>("getInt", "RESPONSE_CODE");
                if (code == 0)
                {
                    var itemList = purchases.Call<AndroidJavaObject>("getStringArrayList", "INAPP_PURCHASE_ITEM_LIST");
                    var purchaseDataList =
                        purchases.Call<AndroidJavaObject>("getStringArrayList", "INAPP_PURCHASE_DATA_LIST");
                    var signatureList =
                        purchases.Call<AndroidJavaObject>("getStringArrayList", "INAPP_DATA_SIGNATURE_LIST");
                    var token = purchases.Call<string>("getString", "INAPP_CONTINUATION_TOKEN");
                    result.continueToken = token;
                    // The data and signature lists are read at the same index. A record that fails
                    // to parse is skipped and its message is stored in error, yet success still
                    // ends up true.
                    for (var i = 0; i < purchaseDataList.Call<int>("size"); i++)
                    {
                        try
                        {
                            var purchaseData = purchaseDataList.Call<string>("get", i);
                            var signatureData = signatureList.Call<string>("get", i);
                            var data = JsonUtility.FromJson<PurchaseData>(purchaseData);
                            var purchase = new PurchaseResult()
                            {
                                data = data,
                                dataJson = purchaseData,
                                dataSignature = signatureData
                            };
                            result.purchases.Add(purchase);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                            result.error = e.Message;
                        }
                    }

                    result.success = true;
                }
                else
                {
                    result.error = "Response Code:" + code;
                    Debug.LogError("[UnityIAP] getPurchases error :" + code);
                }

                return result;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                result.success = false;
                result.error = e.Message;
                return result;
            }
        }

        /// <summary>
        /// The Java side calls these methods by name, so their names and parameters must match the
        /// interface named by Classname_UnityIAPListener.
        /// </summary>
        public class UnityIAPListener : AndroidJavaProxy
        {
            private Action _onServiceConnected;

            public UnityIAPListener(Action onServiceConnected) : base(Classname_UnityIAPListener)
            {
                _onServiceConnected = onServiceConnected;
            }

            public void onServiceConnected()
            {
                if (_onServiceConnected != null)
                    _onServiceConnected();
            }

            /// <summary>
            /// A purchase succeeds only when the activity result is RESULT_OK and RESPONSE_CODE is
            /// 0. All failures are reported with a null purchase.
            /// </summary>
            public void onActivityResult(int requestCode, int activityResultCode, AndroidJavaObject intent)
            {
                if (requestCode == DEFAULT_REQUEST_CODE)
                {
                    try
                    {
                        if (intent == null)
                            Debug.LogError("Intent is null!!");

                        if (activityResultCode == RESULT_OK)
                        {
                            // A missing RESPONSE_CODE extra reads as 0, which counts as OK.
                            var code = intent.Call<int>("getIntExtra", "RESPONSE_CODE", 0);
                            var purchaseData = intent.Call<string>("getStringExtra", "INAPP_PURCHASE_DATA");
                            var dataSignature = intent.Call<string>("getStringExtra", "INAPP_DATA_SIGNATURE");

                            if (code == (int) BillingResultCode.BILLING_RESPONSE_RESULT_OK)
                            {
                                try
                                {
                                    var data = JsonUtility.FromJson<PurchaseData>(purchaseData);
                                    var result = new PurchaseResult()
                                    {
                                        data = data,
                                        dataJson = purchaseData,
                                        dataSignature = dataSignature
                                    };

                                    Debug.Log("[UnityIAP] You have bought the " + data.productId +
                                              ". Excellent choice, adventurer!");
                                    GooglePlayIAP.CompletePurchase(result);
                                }
                                catch (Exception e)
                                {
                                    Debug.LogError("[UnityIAP] Failed to parse purchase data.");
                                    Debug.LogException(e);
                                    GooglePlayIAP.onPurchaseFailed((int) BillingResultCode.BILLING_RESPONSE_RESULT_ERROR,
                                        null, e.Message);
                                }
                            }
                            else
                            {
                                Debug.LogError("[UnityIAP] Billding Result Error:" + code);
                                GooglePlayIAP.onPurchaseFailed(code, null, "Purchase Failed,Response Code = " + code);
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat("[UnityIAP] Activity Result Error:{0}", activityResultCode);
                            GooglePlayIAP.onPurchaseFailed((int) BillingResultCode.BILLING_RESPONSE_RESULT_ERROR, null,
                                "ActivityResultCode Error : " + activityResultCode);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        GooglePlayIAP.onPurchaseFailed((int) BillingResultCode.BILLING_RESPONSE_RESULT_ERROR, null,
                            e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Throws a plain Exception. Every caller in this class catches it except getSkuDetails.
        /// </summary>
        public static void AssertServiceAvaliable()
        {
            if (!isServiceConnected)
                throw new Exception("Google Play Billing Service not avaliable");
        }

        /// <summary>
        /// Only starts the purchase flow. The outcome arrives later through
        /// UnityIAPListener.onActivityResult. Failures before launch go to onPurchaseFailed with a
        /// null purchase.
        /// </summary>
        public static void LaunchPurchase(string productID,string productType, string developerPayload)
        {
            try
            {
                AssertServiceAvaliable();

                Debug.LogFormat("[UnityIAP] Purchase {0},productType = {1}",productID,productType);
                var response = service.Call<AndroidJavaObject>("getBuyIntent",
                    3, _packageName, productID, productType,
                    developerPayload);

                var code = response.Call<int>("getInt", "RESPONSE_CODE");
                Debug.LogFormat("[UnityIAP] getBuyIntent Responst Code {0}", code);
                if (code == 0) //确认成功
                {
                    var intent = response.Call<AndroidJavaObject>("getParcelable", "BUY_INTENT");
                    // The trailing zeros are the flagsMask, flagsValues and extraFlags arguments
                    // of startIntentSenderForResult.
                    activity.Call("startIntentSenderForResult",
                        intent.Call<AndroidJavaObject>("getIntentSender"),
                        DEFAULT_REQUEST_CODE,
                        new AndroidJavaObject(Intent), 0, 0, 0);
                }
                else
                {
                    Debug.LogError("UnityIAP:launchPurchase  Error:" + code);
                    if (onPurchaseFailed != null)
                    {
                        onPurchaseFailed(code, null,
                            "getBuyIntent Failed,Resposne Code = " + code);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                if (onPurchaseFailed != null)
                {
                    onPurchaseFailed((int) BillingResultCode.BILLING_RESPONSE_RESULT_ERROR, null, e.Message);
                }
            }
        }
        
        /// <summary>
        /// Consumes by purchase token in one synchronous service call. The same purchase object is
        /// handed to onConsumeSuccess or onConsumeFailed.
        /// </summary>
        public static void ConsumeProduct(PurchaseResult purchase)
        {
            try
            {
                AssertServiceAvaliable();
                var code = service.Call<int>("consumePurchase",
                    3, _packageName, purchase.data.purchaseToken);
                if (code == (int) BillingResultCode.BILLING_RESPONSE_RESULT_OK)
                {
                    if (onConsumeSuccess != null)
                        onConsumeSuccess(purchase);
                }
                else
                {
                    Debug.LogErrorFormat("[UnityIAP] Consume failed : {0} ", purchase.data.productId);
                    if (onConsumeFailed != null)
                    {
                        onConsumeFailed(code, purchase,
                            "Consume failed, responseCode = " + code);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                onConsumeFailed((int) BillingResultCode.BILLING_RESPONSE_RESULT_ERROR, purchase, e.Message);
            }
        }

        public static bool isServiceConnected => _serviceConnected;
    
        public static bool isConnecting => _connecting;

        /// <summary>
        /// Runs when the Java listener reports a connection. Nothing in this class sets
        /// _serviceConnected back to false.
        /// </summary>
        private static void OnServiceConneted()
        {
            _serviceConnected = true;
            _connecting = false;

            if (onServiceConnected != null)
                onServiceConnected();
        }
    }
}
