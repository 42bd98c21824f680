using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Firebase.Messaging;
using GooglePlayGames;
using Helpshift;
using Lantevan.IAP;
using Lantevan.IAP.Appstore;
using SLua;
using UnityEngine;
using Xunit;

/// <summary>Lua code reaching analytics, messaging, the help desk, Play Games and the purchase records through their wrappers.</summary>
public class ServiceLuaTests : EngineTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own Lua state with fresh
    /// globals.
    /// </summary>
    readonly LuaSvr svr = new LuaSvr();

    public ServiceLuaTests() { svr.init(null, null); }

    public override void Dispose()
    {
        base.Dispose();
        svr.luaState.Dispose();
    }

    /// <summary>
    /// Looks up a global Lua function by name and calls it. Several Lua return values come back as
    /// one object[].
    /// </summary>
    object Call(string f, params object[] args) => ((LuaFunction)svr.luaState[f]).call(args);

    [Fact]
    public void LuaLogsAnalyticsAsksForHelpListensForTokensAndPlaysSocial()
    {
        // The account is set before run() so that the Authenticate call inside it succeeds once a
        // frame passes.
        PlayGamesStandIn.account = "player@example.com";
        svr.luaState.doString(@"
            function run()
                local FA = Firebase.Analytics.FirebaseAnalytics
                FA.SetUserId('u42')
                FA.SetCurrentScreen('Shop', 'UIShop')
                FA.LogEvent(FA.EventLevelUp, FA.ParameterLevel, 7)
                FA.LogEvent(FA.EventSpendVirtualCurrency, FA.ParameterValue, 2.5)
                FA.LogEvent(FA.EventLogin)
                local badLog = select(2, pcall(FA.LogEvent))

                local hs = Helpshift.HelpshiftSdk.getInstance()
                hs:install('key', 'example.helpshift.com', 'app_id')
                hs:leaveBreadCrumb('opened shop')
                hs:showFAQSection('faq.pay')
                local badInstall = select(2, pcall(hs.install, hs, 'key'))

                tokens = 0
                onToken = function(sender, e) tokens = tokens + 1 end
                FirebaseHelper.AddTokenReceived(onToken)
                Firebase.Messaging.FirebaseMessaging.Subscribe('news')

                answers = {}
                SocialUtil.Authenticate(function(ok) answers[#answers + 1] = ok end)
                return Helpshift.HelpshiftSdk.HS_RATE_ALERT_CLOSE, badLog, badInstall
            end
            function after()
                FirebaseHelper.RemoveTokenReceived(onToken)
                SocialUtil.ReportScore(1200, 'board.main', function(ok) answers[#answers + 1] = ok end)
                SocialUtil.UnlockAchievement('ach.done', function(ok) answers[#answers + 1] = ok end)
                SocialUtil.ShowLeaderboard('board.main')
                return SocialUtil.authenticated
            end");

        // The order matters. tok-1 arrives while onToken is attached. The tick lets Authenticate
        // answer. after() removes the listener before tok-2 arrives.
        var r = (object[])Call("run");
        MessagingStandIn.DeliverToken("tok-1");
        PlayerLoop.Tick(0.02f);
        // This is true only because the tick above let the sign-in finish.
        Assert.Equal(true, Call("after"));
        MessagingStandIn.DeliverToken("tok-2");
        PlayerLoop.Tick(0.02f);

        // The constant's value is its own name.
        Assert.Equal("HS_RATE_ALERT_CLOSE", r[0]);
        // LogEvent called with no arguments matches no overload. pcall turns the error into the
        // message that is checked here.
        Assert.EndsWith("No matched override function LogEvent to call", (string)r[1]);
        Assert.EndsWith("No matched override function install to call", (string)r[2]);
        Assert.Equal(("u42", "Shop", "UIShop"), (FirebaseAnalytics.userId, FirebaseAnalytics.screenName, FirebaseAnalytics.screenClass));
        // The login event has no parameters, so joining them gives an empty string and leaves a
        // trailing space.
        Assert.Equal(new[] { "level_up level=7", "spend_virtual_currency value=2.5", "login " },
            FirebaseAnalytics.loggedEvents.Select(e => e.name + " " + string.Join(",", e.parameters.Select(p => p.name + "=" + p.value))));
        Assert.Equal(new[] { "install", "leaveBreadCrumb", "showFAQSection" }, HelpshiftSdk.getInstance().calls.Select(c => c.Key));
        Assert.Equal(new object[] { "key", "example.helpshift.com", "app_id" }, HelpshiftSdk.getInstance().calls[0].Value);
        // The Lua function removed is the one added: the second token reaches no listener.
        Assert.Equal(1.0, svr.luaState["tokens"]);
        Assert.Equal(new[] { "news" }, FirebaseMessaging.topics);
        var answers = (LuaTable)svr.luaState["answers"];
        // Lua tables are 1-based, so the three answers sit at keys 1 to 3.
        Assert.Equal(new object[] { true, true, true }, Enumerable.Range(1, 3).Select(i => answers[i]));
        Assert.Equal(new KeyValuePair<string, long>("board.main", 1200), PlayGamesStandIn.scores.Single());
        // Unlocking records the achievement at full progress, 100.
        Assert.Equal(100.0, PlayGamesStandIn.achievements["ach.done"]);
        Assert.Equal(new[] { "leaderboard:board.main" }, PlayGamesStandIn.shownUI);
    }

    [Fact]
    public void LuaBuildsConfigItemsProductsAndPurchasesThroughGenericsWrappers()
    {
        svr.luaState.doString(@"
            function run(product, tran)
                local IAP = Lantevan.IAP
                local item = IAP.IAPConfigItem()
                item.productID = 'vip.month'
                item.type = IAP.ProductType.Subs
                local badType = select(2, pcall(function() item.type = 5 end))
                local sku = IAP.SKUProduct.FromAppStore(product)
                local res = IAP.PurchaseResult.FromAppStore(tran)
                local badTran = select(2, pcall(IAP.PurchaseResult.FromAppStore, product))
                return item, item.type, badType, sku.productID, sku.title, sku.priceLocale, sku.price,
                    res.productId, res.orderId, res.purchaseState, res.signature, res.raw, badTran
            end");
        var product = new SKProduct { productIdentifier = "gem.big", localizedTitle = "Big gems", price = 2999.99f, priceLocale = "$2,999.99" };
        var tran = new SKPaymentTransaction { transactionState = SKPaymentTransactionState.restored, transactionIdentifier = "t9", productIdentifier = "gem.big", transactionReceipt = "receipt-t9" };

        var r = (object[])Call("run", product, tran);
        var item = (IAPConfigItem)r[0];
        Assert.Equal(("vip.month", ProductType.Subs), (item.productID, item.type));
        // An enum read in Lua arrives as its number. Subs is 1 here.
        Assert.Equal(1.0, r[1]);
        Assert.Contains("5 is not a ProductType", (string)r[2]);
        Assert.Equal(new object[] { "gem.big", "Big gems", "$2,999.99" }, r.Skip(3).Take(3));
        // 2999.99f widened to double is not exactly 2999.99, so only 2 decimals are compared.
        Assert.Equal(2999.99, (double)r[6], 2);
        // A restored transaction maps to PURCHASE_STATE_RESTORED, which reaches Lua as a double.
        Assert.Equal(new object[] { "gem.big", "t9", (double)GooglePlayIAP.PURCHASE_STATE_RESTORED, "receipt-t9" }, r.Skip(7).Take(4));
        // raw is the very transaction that was passed in.
        Assert.Same(tran, r[11]);
        // Passing an SKProduct where a transaction is expected fails the argument check.
        Assert.Contains("bad argument #1 (SKPaymentTransaction expected", (string)r[12]);
    }
}
