// Stand-in for Google Play billing as GooglePlayIAP reaches it through the Android bridge: the
// app's billing plugin class com.lantevan.unityiap.UnityIAP (listener, connect, getService) and the
// in-app billing service (v3: getSkuDetails, getBuyIntent, getPurchases, consumePurchase). It
// answers unpaid: no purchase exists and no purchase screen is paid unless a test's own call
// (AddPurchase, PayNextPurchase) says so. Callbacks the Java UI thread would make (service
// connected, activity result) arrive at the end of the frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace GooglePlayBilling
{
    /// <summary>The store's side, for tests: its catalogue, its purchases and its answers.</summary>
    public static class BillingStandIn
    {
        internal const int RESULT_OK = 0, USER_CANCELED = 1, BILLING_UNAVAILABLE = 3, ITEM_UNAVAILABLE = 4,
            DEVELOPER_ERROR = 5, ITEM_ALREADY_OWNED = 7, ITEM_NOT_OWNED = 8;
        const int ACTIVITY_RESULT_OK = -1, ACTIVITY_RESULT_CANCELED = 0;

        class Product { public string productId, type, title; public long micros; public string currency; }
        internal class Purchase { public string productId, type, token, json, signature; }

        [Serializable]
        class SkuJson { public string productId, type, price; public long price_amount_micros; public string price_currency_code, title, description; }

        [Serializable]
        class PurchaseJson { public bool autoRenewing; public string orderId, packageName, productId; public long purchaseTime; public int purchaseState; public string developerPayload, purchaseToken; }

        static readonly object _lock = new object();
        static readonly List<Product> _products = new List<Product>();
        static readonly List<Purchase> _purchases = new List<Purchase>();
        static readonly List<Action> _uiThread = new List<Action>();
        static int _orders;
        static bool _payNext;
        static bool _hooked;
        internal static AndroidJavaProxy listener;
        internal static bool connected;

        /// <summary>False: the device has no billing (every call answers BILLING_UNAVAILABLE).</summary>
        public static bool billingAvailable = true;
        /// <summary>How many purchases one getPurchases page holds before a continuation token.</summary>
        public static int purchasesPerPage = 100;

        /// <summary>Puts a product on sale: getSkuDetails lists it and it can be bought.</summary>
        public static void AddProduct(string productId, string type, long priceAmountMicros, string currencyCode, string title)
        {
            lock (_lock) _products.Add(new Product { productId = productId, type = type, micros = priceAmountMicros, currency = currencyCode, title = title });
        }

        /// <summary>Makes the user own an unconsumed purchase of the product; returns its purchase token.</summary>
        public static string AddPurchase(string productId, string type)
        {
            lock (_lock) return NewPurchase(productId, type, "").token;
        }

        /// <summary>The next purchase screen is paid: it answers with the purchase instead of a cancel.</summary>
        public static void PayNextPurchase()
        {
            lock (_lock) _payNext = true;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Register()
        {
            AndroidJavaRuntime.Register("com.lantevan.unityiap.UnityIAP", typeof(UnityIAPPlugin));
            AndroidJavaRuntime.Register("java.util.ArrayList", typeof(JavaArrayList));
            AndroidJavaRuntime.Register("android.os.Bundle", typeof(JavaBundle));
            AndroidJavaRuntime.Register("android.content.Intent", typeof(JavaIntent));
            if (_hooked) return;
            _hooked = true;
            AndroidDevice.onStartIntentSenderForResult += OnStartIntentSender;
            PlayerLoop.onLateFrame += RunUiThread;
            PlayerLoop.onReset += Clear;
        }

        static void Clear()
        {
            lock (_lock)
            {
                _products.Clear();
                _purchases.Clear();
                _uiThread.Clear();
                _payNext = false;
                listener = null;
                connected = false;
                billingAvailable = true;
                purchasesPerPage = 100;
            }
        }

        internal static void PostToUiThread(Action action)
        {
            lock (_lock) _uiThread.Add(action);
        }

        static void RunUiThread()
        {
            Action[] actions;
            lock (_lock) { actions = _uiThread.ToArray(); _uiThread.Clear(); }
            foreach (var a in actions) a();
        }

        static Purchase NewPurchase(string productId, string type, string developerPayload)
        {
            var n = ++_orders;
            var token = "token." + productId + "." + n;
            var json = JsonUtility.ToJson(new PurchaseJson
            {
                orderId = "GPA.0000-0000-0000-" + n.ToString("00000"), packageName = Application.identifier, productId = productId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, developerPayload = developerPayload ?? "",
                purchaseToken = token, autoRenewing = type == "subs"
            });
            string signature;
            // The signature here is a Base64 SHA-256 hash of the JSON, not the RSA signature
            // Google Play makes with the app's key, so a check against the app's public key fails
            // on it.
            using (var sha = SHA256.Create()) signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(json)));
            var p = new Purchase { productId = productId, type = type, token = token, json = json, signature = signature };
            _purchases.Add(p);
            return p;
        }

        static JavaBundle Response(int code) { return new JavaBundle().Put("RESPONSE_CODE", code); }

        internal static JavaBundle GetSkuDetails(string type, JavaBundle query)
        {
            var ids = query.Value("ITEM_ID_LIST") as JavaArrayList;
            if (!billingAvailable) return Response(BILLING_UNAVAILABLE);
            if (ids == null || ids.items.Count > 20) return Response(DEVELOPER_ERROR);
            var details = new JavaArrayList();
            // The price text here is the amount with two decimals and the currency code: 1990000
            // micros in EUR give "1.99 EUR". The store's own price text carries a currency sign
            // instead.
            lock (_lock)
                foreach (var p in _products.Where(p => p.type == type && ids.items.Contains(p.productId)))
                    details.items.Add(JsonUtility.ToJson(new SkuJson
                    {
                        productId = p.productId, type = p.type, title = p.title, description = p.title,
                        price = (p.micros / 1000000m).ToString("0.00", CultureInfo.InvariantCulture) + " " + p.currency,
                        price_amount_micros = p.micros, price_currency_code = p.currency
                    }));
            return Response(RESULT_OK).Put("DETAILS_LIST", details);
        }

        internal static JavaBundle GetBuyIntent(string productId, string type, string developerPayload)
        {
            if (!billingAvailable) return Response(BILLING_UNAVAILABLE);
            lock (_lock)
            {
                if (!_products.Any(p => p.productId == productId && p.type == type)) return Response(ITEM_UNAVAILABLE);
                if (_purchases.Any(p => p.productId == productId)) return Response(ITEM_ALREADY_OWNED);
            }
            var sender = new JavaIntentSender { productId = productId, type = type, developerPayload = developerPayload };
            return Response(RESULT_OK).Put("BUY_INTENT", new JavaPendingIntent(sender));
        }

        internal static JavaBundle GetPurchases(string type, string continuationToken)
        {
            if (!billingAvailable) return Response(BILLING_UNAVAILABLE);
            var start = continuationToken == null ? 0 : int.Parse(continuationToken);
            Purchase[] owned;
            lock (_lock) owned = _purchases.Where(p => p.type == type).ToArray();
            var page = owned.Skip(start).Take(purchasesPerPage).ToArray();
            var items = new JavaArrayList(); items.items.AddRange(page.Select(p => p.productId));
            var data = new JavaArrayList(); data.items.AddRange(page.Select(p => p.json));
            var signatures = new JavaArrayList(); signatures.items.AddRange(page.Select(p => p.signature));
            var next = start + page.Length < owned.Length ? (start + page.Length).ToString() : null;
            return Response(RESULT_OK).Put("INAPP_PURCHASE_ITEM_LIST", items).Put("INAPP_PURCHASE_DATA_LIST", data)
                .Put("INAPP_DATA_SIGNATURE_LIST", signatures).Put("INAPP_CONTINUATION_TOKEN", next);
        }

        internal static int ConsumePurchase(string purchaseToken)
        {
            if (!billingAvailable) return BILLING_UNAVAILABLE;
            lock (_lock) return _purchases.RemoveAll(p => p.token == purchaseToken && p.type == "inapp") > 0 ? RESULT_OK : ITEM_NOT_OWNED;
        }

        /// <summary>The purchase screen: cancelled unless a test paid for it, answered through the plugin's listener.</summary>
        static void OnStartIntentSender(object sender, int requestCode, object fillInIntent)
        {
            var buy = sender as JavaIntentSender;
            if (buy == null) return;
            PostToUiThread(() =>
            {
                var data = new JavaIntent();
                var resultCode = ACTIVITY_RESULT_CANCELED;
                lock (_lock)
                {
                    if (_payNext)
                    {
                        _payNext = false;
                        var p = NewPurchase(buy.productId, buy.type, buy.developerPayload);
                        resultCode = ACTIVITY_RESULT_OK;
                        data.PutExtra("RESPONSE_CODE", RESULT_OK).PutExtra("INAPP_PURCHASE_DATA", p.json).PutExtra("INAPP_DATA_SIGNATURE", p.signature);
                    }
                    else data.PutExtra("RESPONSE_CODE", USER_CANCELED);
                }
                if (listener != null) listener.Invoke("onActivityResult", new object[] { requestCode, resultCode, data });
            });
        }
    }

    /// <summary>com.lantevan.unityiap.UnityIAP: binds the billing service and reports to its listener.</summary>
    class UnityIAPPlugin
    {
        static void setListener(AndroidJavaProxy listener) { BillingStandIn.listener = listener; }

        static void connect(object activity)
        {
            BillingStandIn.PostToUiThread(() =>
            {
                BillingStandIn.connected = true;
                if (BillingStandIn.listener != null) BillingStandIn.listener.Invoke("onServiceConnected", new object[0]);
            });
        }

        /// <summary>Null until the service is bound.</summary>
        static InAppBillingService getService() { return BillingStandIn.connected ? new InAppBillingService() : null; }
    }

    /// <summary>The in-app billing service (API version 3), as the plugin hands it out.</summary>
    class InAppBillingService
    {
        JavaBundle getSkuDetails(int apiVersion, string packageName, string type, JavaBundle skusBundle) { return BillingStandIn.GetSkuDetails(type, skusBundle); }
        JavaBundle getBuyIntent(int apiVersion, string packageName, string sku, string type, string developerPayload) { return BillingStandIn.GetBuyIntent(sku, type, developerPayload); }
        JavaBundle getPurchases(int apiVersion, string packageName, string type, string continuationToken) { return BillingStandIn.GetPurchases(type, continuationToken); }
        int consumePurchase(int apiVersion, string packageName, string purchaseToken) { return BillingStandIn.ConsumePurchase(purchaseToken); }
    }
}
