using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.adjust.sdk;
using GooglePlayBilling;
using Lantevan.IAP;
using Lantevan.IAP.Appstore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// UnityIAP over GooglePlayIAP against the billing stand-in (which answers unpaid unless a test
/// pays), the App Store receiver's messages, AndroidBillingTest's buttons, and AdjustHelper.
/// </summary>
public class PurchaseTests : EngineTest
{
    /// <summary>
    /// Callbacks must arrive on the thread that built the test; eventThreads is checked against
    /// this id.
    /// </summary>
    readonly int mainThread = Thread.CurrentThread.ManagedThreadId;
    readonly List<string> events = new List<string>();
    readonly List<int> eventThreads = new List<int>();
    PurchaseResult completed;

    /// <summary>
    /// Tests share one process, so every test resets the IAP statics and rebinds the handlers to
    /// its own lists.
    /// </summary>
    public PurchaseTests()
    {
        // A fresh app process: the IAP classes' statics start empty.
        SetStatic(typeof(GooglePlayIAP), "_serviceConnected", false);
        SetStatic(typeof(GooglePlayIAP), "_connecting", false);
        SetStatic(typeof(UnityIAP), "_iapConfig", null);
        ((IDictionary)typeof(UnityIAP).GetField("_productsCache", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // Each handler goes through Record, so the test sees both the event order and the thread
        // each ran on.
        UnityIAP.onServiceConnected = () => Record("connected");
        UnityIAP.onPurchaseCompleted = r => { completed = r; Record("completed " + r.productId); };
        UnityIAP.onPurchaseFailed = (code, r, err) => Record("failed " + code + " " + err);
        UnityIAP.onConsumeSuccess = r => Record("consumed " + r.productId);
        UnityIAP.onConsumeFailed = (code, r, err) => Record("consume failed " + code);
        // The first frame registers the Java side and makes UnityIAPBehaviour.
        PlayerLoop.Tick(0.02f);
        // Prices are in micros: 990000 / 1,000,000 = 0.99, shown as "0.99 USD".
        BillingStandIn.AddProduct("gem.small", "inapp", 990000, "USD", "Small gems");
        BillingStandIn.AddProduct("gem.chest", "inapp", 49990000, "USD", "Gem chest");
        BillingStandIn.AddProduct("vip.month", "subs", 4990000, "USD", "VIP month");
    }

    /// <summary>
    /// The handlers are static and would otherwise keep calling into a finished test's lists.
    /// </summary>
    public override void Dispose()
    {
        UnityIAP.onServiceConnected = null;
        UnityIAP.onPurchaseCompleted = null;
        UnityIAP.onPurchaseFailed = null;
        UnityIAP.onConsumeSuccess = null;
        UnityIAP.onConsumeFailed = null;
        base.Dispose();
    }

    static void SetStatic(Type t, string field, object value)
    {
        t.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    void Record(string e)
    {
        events.Add(e);
        eventThreads.Add(Thread.CurrentThread.ManagedThreadId);
    }

    static IAPConfig Config(params string[] ids)
    {
        var config = new IAPConfig();
        foreach (var id in ids)
            config.Add(new IAPConfigItem { productID = id, type = id.StartsWith("vip") ? ProductType.Subs : ProductType.InApp });
        return config;
    }

    /// <summary>
    /// Blocks until the callback runs and requires it to run on the main thread.
    /// </summary>
    ResponseSKUProducts Pending(IAPConfig config)
    {
        ResponseSKUProducts rsp = null;
        var thread = 0;
        UnityIAP.PendingProducts(config, r => { rsp = r; thread = Thread.CurrentThread.ManagedThreadId; });
        Until(() => rsp != null, "PendingProducts");
        Assert.Equal(mainThread, thread);
        return rsp;
    }

    /// <summary>
    /// Clears what connecting logged, so a test's assertions cover only what came after.
    /// </summary>
    void Connect()
    {
        UnityIAP.Connect();
        Until(() => events.Contains("connected"), "connect");
        events.Clear();
        eventThreads.Clear();
    }

    [Fact]
    public void Connect_BindsTheServiceAndRaisesConnectedOnTheNextFrame()
    {
        UnityIAP.Connect();
        // Connect only starts binding; isConnected stays false until the end of the frame.
        Assert.True(GooglePlayIAP.isConnecting);
        Assert.False(UnityIAP.isConnected);

        // The service binds at the end of this frame; the game's handler runs from the next Update.
        PlayerLoop.Tick(0.02f);
        Assert.True(UnityIAP.isConnected);
        Assert.False(GooglePlayIAP.isConnecting);
        // The service is bound, but the handler runs one frame later.
        Assert.Empty(events);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "connected" }, events);
        Assert.Equal(mainThread, eventThreads.Single());

        // A second Connect while already connected raises no further "connected".
        UnityIAP.Connect();
        Run(0.1f);
        Assert.Single(events);
    }

    [Fact]
    public void PendingProducts_ReportsSuccessWithEveryProductOnSale()
    {
        Connect();
        // The unknown id is left out of the products and does not make the query fail.
        var rsp = Pending(Config("gem.small", "gem.chest", "vip.month", "not.on.sale"));

        Assert.True(rsp.success);
        Assert.Null(rsp.error);
        Assert.Equal(new[] { "gem.chest", "gem.small", "vip.month" }, rsp.products.Select(p => p.productID).OrderBy(x => x));
        var small = UnityIAP.GetProduct("gem.small");
        Assert.Equal("Small gems", small.title);
        // 990000 micros becomes price 0.99 and priceLocale "0.99 USD".
        Assert.Equal("0.99 USD", small.priceLocale);
        Assert.Equal(0.99f, small.price, 4);
        Assert.True(UnityIAP.HasProduct("vip.month"));
        Assert.False(UnityIAP.HasProduct("not.on.sale"));
        Assert.Null(UnityIAP.GetProduct("not.on.sale"));
    }

    [Fact]
    public void PendingProducts_ReadsAPriceAbove2147Units()
    {
        // 2999990000 micros is above int.MaxValue (2,147,483,647), which is 2147.48 units, so the
        // price has to be read as a long.
        BillingStandIn.AddProduct("gem.vault", "inapp", 2999990000L, "USD", "Gem vault");
        Connect();
        var rsp = Pending(Config("gem.vault"));

        Assert.True(rsp.success);
        Assert.Equal(2999.99f, rsp.products.Single().price, 2);
    }

    [Fact]
    public void PendingProducts_AsksTheStoreInBatchesOfTwenty()
    {
        // 45 ids need three batches of up to twenty (20 + 20 + 5); all 45 must come back.
        var ids = Enumerable.Range(1, 45).Select(i => "pack." + i).ToArray();
        foreach (var id in ids) BillingStandIn.AddProduct(id, "inapp", 1000000, "USD", id);
        Connect();
        var rsp = Pending(Config(ids));

        Assert.True(rsp.success);
        Assert.Equal(45, rsp.products.Count);
    }

    [Fact]
    public void PendingProducts_JoinsTheErrorsOfBothQueries()
    {
        Connect();
        BillingStandIn.billingAvailable = false;
        // One query per product type (inapp and subs); both fail, and their errors are joined with
        // "\n".
        var rsp = Pending(Config("gem.small", "vip.month"));

        Assert.False(rsp.success);
        Assert.Empty(rsp.products);
        Assert.Equal("BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE\nBILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE", rsp.error);
        Assert.False(UnityIAP.HasProduct("gem.small"));
    }

    [Fact]
    public void Purchase_Unpaid_FailsAndGrantsNothing()
    {
        Connect();
        Pending(Config("gem.small"));
        UnityIAP.Purchase("gem.small", "payload");
        Run(0.1f);

        // With no payment the store answers with an error and onPurchaseCompleted never runs.
        Assert.Equal(new[] { "failed 6 ActivityResultCode Error : 0" }, events);
        Assert.Null(completed);
        Assert.Empty(UnityIAP.GetPurchases("inapp"));
        Assert.Equal(mainThread, eventThreads.Single());
    }

    [Fact]
    public void Purchase_Paid_CompletesFromGooglePlayDataAndConsumesOnce()
    {
        Connect();
        Pending(Config("gem.small", "vip.month"));
        BillingStandIn.PayNextPurchase();
        UnityIAP.Purchase("gem.small", "payload-7");
        Run(0.1f);

        Assert.Equal(new[] { "completed gem.small" }, events);
        Assert.Equal(Application.identifier, completed.packageName);
        Assert.Equal(PurchaseState.Success, completed.purchaseState);
        Assert.StartsWith("GPA.", completed.orderId);
        Assert.True(completed.purchaseTime > 0);
        var raw = Assert.IsType<GooglePlayIAP.PurchaseResult>(completed.raw);
        Assert.Equal("payload-7", raw.data.developerPayload);
        // signatureData is the exact JSON the signature covers, not a re-serialised copy.
        Assert.Equal(raw.dataJson, completed.signatureData);
        Assert.False(string.IsNullOrEmpty(completed.signature));
        Assert.Single(UnityIAP.GetPurchases("inapp"));

        // The owned product can't be bought again until it is consumed.
        UnityIAP.Purchase("gem.small", "");
        UnityIAP.Consume(completed);
        // Consuming the same purchase a second time fails with code 8.
        UnityIAP.Consume(completed);
        Run(0.06f);
        // Events arrive in the order of the calls above.
        Assert.Equal(new[] { "completed gem.small", "failed 7 getBuyIntent Failed,Resposne Code = 7", "consumed gem.small", "consume failed 8" }, events);
        Assert.Empty(UnityIAP.GetPurchases("inapp"));

        // A subscription goes to the store with the "subs" type.
        BillingStandIn.PayNextPurchase();
        UnityIAP.Purchase("vip.month", "");
        Run(0.1f);
        Assert.Equal("vip.month", UnityIAP.GetPurchases("subs").Single().productId);
    }

    [Fact]
    public void Purchase_RejectsProductsOutsideTheConfigAndNeedsTheService()
    {
        Connect();
        Pending(Config("gem.small"));
        // A product missing from the loaded config throws at once instead of raising
        // onPurchaseFailed.
        Assert.Throws<Exception>(() => UnityIAP.Purchase("gem.chest", ""));

        // Drops the connection flag so the purchase fails through onPurchaseFailed.
        SetStatic(typeof(GooglePlayIAP), "_serviceConnected", false);
        UnityIAP.Purchase("gem.small", "");
        Run(0.06f);
        Assert.Equal(new[] { "failed 6 Google Play Billing Service not avaliable" }, events);
    }

    [Fact]
    public void GetPurchases_ReadsOwnedPurchasesOfOneType()
    {
        var token = BillingStandIn.AddPurchase("gem.small", "inapp");
        BillingStandIn.AddPurchase("gem.chest", "inapp");
        BillingStandIn.AddPurchase("vip.month", "subs");
        Connect();

        var inapp = UnityIAP.GetPurchases("inapp");
        // Owned purchases keep the order they were added in, and only those of the asked type are
        // returned.
        Assert.Equal(new[] { "gem.small", "gem.chest" }, inapp.Select(p => p.productId));
        Assert.Equal(token, ((GooglePlayIAP.PurchaseResult)inapp[0].raw).data.purchaseToken);
        Assert.Equal("vip.month", UnityIAP.GetPurchases("subs").Single().productId);
    }

    [Fact]
    public void PendingTransactions_FollowsEveryPageOfBothTypes()
    {
        // With two purchases per page, the five inapp purchases take three pages; all must be
        // followed, then the subs.
        BillingStandIn.purchasesPerPage = 2;
        for (var i = 0; i < 5; i++) BillingStandIn.AddPurchase("gem." + i, "inapp");
        BillingStandIn.AddPurchase("vip.month", "subs");
        Connect();

        var result = UnityIAP.PendingTransactions();
        Assert.True(result.success);
        Assert.Equal(new[] { "gem.0", "gem.1", "gem.2", "gem.3", "gem.4", "vip.month" }, result.purchasesArray.Select(p => p.productId));
    }

    [Fact]
    public void PendingTransactions_StopsAtAFailedPage()
    {
        BillingStandIn.AddPurchase("gem.small", "inapp");
        Connect();
        // Billing fails after connecting, so the first page fails and no purchases are returned.
        BillingStandIn.billingAvailable = false;

        var result = UnityIAP.PendingTransactions();
        Assert.False(result.success);
        Assert.Equal("Response Code:3", result.error);
        Assert.Empty(result.purchases);

        SetStatic(typeof(GooglePlayIAP), "_serviceConnected", false);
        result = UnityIAP.PendingTransactions();
        Assert.False(result.success);
        Assert.Equal("Google Play Billing Service not avaliable", result.error);
    }

    [Fact]
    public void AndroidBillingTest_ButtonsDriveTheStore()
    {
        BillingStandIn.AddProduct("gem.big", "inapp", 1990000, "USD", "Big gems");
        var go = new GameObject("billing-test");
        var test = go.AddComponent<AndroidBillingTest>();
        Button Btn(string name) => new GameObject(name).AddComponent<Button>();
        test.connectBtn = Btn("connect");
        test.purchaseBtn = Btn("purchase");
        test.consumeBtn = Btn("consume");
        test.pendingProductsBtn = Btn("products");
        test.pendingTransactionsBtn = Btn("transactions");
        test.subsButton = Btn("subs");
        test.getSubsBtn = Btn("get-subs");
        test.status = new GameObject("status").AddComponent<Text>();
        test.products = new TextAsset("gem.small\ngem.big");
        // skuID and subProductID are private, so they are set by reflection.
        SetField(test, "skuID", "gem.small");
        SetField(test, "subProductID", "vip.month");
        // Lets the component start and hook up its buttons.
        PlayerLoop.Tick(0.02f);

        test.connectBtn.onClick.Invoke();
        Run(0.06f);
        Assert.Equal("Connected", test.status.text);

        test.pendingProductsBtn.onClick.Invoke();
        Until(() => test.status.text.StartsWith("Products:"), "products");
        Assert.Contains("Small gems:0.99 USD", test.status.text);
        Assert.Contains("Big gems:1.99 USD", test.status.text);

        test.purchaseBtn.onClick.Invoke();
        Run(0.06f);
        // An unpaid purchase leaves the product list in the status text.
        Assert.StartsWith("Products:", test.status.text);

        BillingStandIn.PayNextPurchase();
        test.purchaseBtn.onClick.Invoke();
        Run(0.06f);
        Assert.Equal("Purchase Compelted: gem.small", test.status.text);
        test.consumeBtn.onClick.Invoke();
        Run(0.06f);
        Assert.Equal("Consume Success: gem.small", test.status.text);

        test.getSubsBtn.onClick.Invoke();
        // The subs list is read at once, with no frame wait; none are owned.
        Assert.Equal("subs:0\n", test.status.text);
        test.pendingTransactionsBtn.onClick.Invoke();
        // Only the pending text is checked, right after the click, with no frame run.
        Assert.Equal("PendingTransactions...", test.status.text);
    }

    [Fact]
    public void AppStoreReceiver_TurnsNativeMessagesIntoProductsAndPurchases()
    {
        // AppstoreIAP keeps static state, so it is reset here as in a fresh app.
        SetStatic(typeof(AppstoreIAP), "_initialized", false);
        ((IList)typeof(AppstoreIAP).GetField("_onGetProductsCallbacks", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        var purchased = new List<PurchaseResult>();
        var consumed = new List<string>();
        var restored = new List<string>();
        Action<SKPaymentTransaction> onPurchase = t => purchased.Add(PurchaseResult.FromAppStore(t));
        Action<SKPaymentTransaction> onConsume = t => consumed.Add(t.transactionIdentifier);
        Action<string> onRestore = err => restored.Add(err ?? "ok");
        AppstoreIAP.onPurchaseCompleted += onPurchase;
        AppstoreIAP.onConsumeCompleted += onConsume;
        AppstoreIAP.onRestoreFinished += onRestore;
        try
        {
            AppstoreIAP.Setup();
            // A second Setup must not make a second receiver.
            AppstoreIAP.Setup();
            var receiver = GameObject.Find("__AppStoreMessageReceiver");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AppStoreMessageReceiver>());

            ResponseProducts products = null;
            AppstoreIAP.QueryProductsFromStore(new List<string> { "gem.small", "bad.id" }, r => products = r);
            receiver.SendMessage("productsRequest", "{\"invalidProductIdentifiers\":[\"bad.id\"],\"products\":[{\"productIdentifier\":\"gem.small\",\"localizedTitle\":\"Small gems\",\"price\":0.99,\"priceLocale\":\"$0.99\"}]}");
            Assert.Equal(new[] { "bad.id" }, products.invalidProductIdentifiers);
            var sku = SKUProduct.FromAppStore(products.products.Single());
            Assert.Equal(("gem.small", "Small gems", "$0.99"), (sku.productID, sku.title, sku.priceLocale));
            Assert.Equal(0.99f, sku.price, 4);

            string Trans(int state, string id) => "{\"transactionState\":" + state + ",\"transactionIdentifier\":\"" + id + "\",\"productIdentifier\":\"gem.small\",\"transactionReceipt\":\"receipt-" + id + "\"}";
            // One transaction in each state 0–3, sent as the native side would.
            var update = "{\"transactions\":[" + Trans(0, "t0") + "," + Trans(1, "t1") + "," + Trans(2, "t2") + "," + Trans(3, "t3") + "]}";
            receiver.SendMessage("paymentQueueUpdatedTransactions", update);
            // State 0 raises nothing; states 1, 2 and 3 are each reported as a purchase.
            Assert.Equal(new[] { "t1", "t2", "t3" }, purchased.Select(p => p.orderId));
            Assert.Equal(new[] { PurchaseState.Success, GooglePlayIAP.PURCHASE_STATE_CANCELLED, GooglePlayIAP.PURCHASE_STATE_RESTORED }, purchased.Select(p => p.purchaseState));
            Assert.Equal("receipt-t1", purchased[0].signature);
            Assert.Equal(Application.identifier, purchased[0].packageName);

            receiver.SendMessage("paymentQueueRemovedTransactions", update);
            // Of the removed transactions, only those in states 1 and 3 count as consumed.
            Assert.Equal(new[] { "t1", "t3" }, consumed);

            // The empty "finished" message reaches the handler as a null error, logged as "ok".
            receiver.SendMessage("paymentQueueRestoreCompletedTransactionsFinished", "");
            receiver.SendMessage("paymentQueueRestoreCompletedTransactionsFailedWithError", "no network");
            Assert.Equal(new[] { "ok", "no network" }, restored);
        }
        finally
        {
            // The events are static, so these handlers would outlive the test.
            AppstoreIAP.onPurchaseCompleted -= onPurchase;
            AppstoreIAP.onConsumeCompleted -= onConsume;
            AppstoreIAP.onRestoreFinished -= onRestore;
        }
    }

    [Fact]
    public void AdjustHelper_ConfiguresStartsAndTracksEvents()
    {
        // The second argument picks Sandbox over Production; the third sets allowSuppressLogLevel.
        var cfg = AdjustHelper.CreateConfig("app-token", true, true);
        Assert.Same(cfg, AdjustHelper.SetLogLevel(cfg, (int)AdjustLogLevel.Info));
        Assert.Same(cfg, AdjustHelper.SetAppSecret(cfg, 1, 2, 3, 4, 5));
        AdjustHelper.Start(cfg);
        AdjustHelper.SetDeviceToken("push-token");
        AdjustHelper.Event("evt1");
        // A null transaction id stays null, while an empty one is kept as "".
        AdjustHelper.Revenue("rev1", "EUR", 1.99f, null);
        AdjustHelper.Revenue("rev2", "USD", 5f, "");

        Assert.Same(cfg, Adjust.startedConfig);
        Assert.Equal(("app-token", AdjustEnvironment.Sandbox, true, AdjustLogLevel.Info), (cfg.appToken, cfg.environment, cfg.allowSuppressLogLevel, cfg.logLevel.Value));
        // SetAppSecret's five values become secretId and info1–info4 in that order.
        Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, new[] { cfg.secretId.Value, cfg.info1, cfg.info2, cfg.info3, cfg.info4 });
        Assert.Equal(AdjustEnvironment.Production, AdjustHelper.CreateConfig("t", false, false).environment);
        Assert.Equal("push-token", Adjust.deviceToken);
        Assert.Equal(new[] { "evt1", "rev1", "rev2" }, Adjust.trackedEvents.Select(e => e.eventToken));
        Assert.Null(Adjust.trackedEvents[0].revenue);
        Assert.Equal(1.99, Adjust.trackedEvents[1].revenue.Value, 4);
        Assert.Equal("EUR", Adjust.trackedEvents[1].currency);
        Assert.Null(Adjust.trackedEvents[1].transactionId);
        Assert.Equal("", Adjust.trackedEvents[2].transactionId);
    }
}
