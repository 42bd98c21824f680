/// <summary>
/// Exposes the Firebase Analytics static API to Lua through SLua, as five static calls and a large
/// set of read-only name constants. Each wrapper is a Lua C function that takes the raw Lua state
/// pointer and reads its arguments off the Lua stack with SLua checkers. It then calls the matching
/// FirebaseAnalytics static member, pushes a true success flag followed by any result, and returns
/// how many values it pushed. Exceptions do not cross into Lua; each catch hands them to SLua's
/// error helper. Nothing is reachable from Lua until reg has run on a state, and no fields or
/// instance state exist.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_Firebase_Analytics_FirebaseAnalytics : SLua.LuaObject
{
    /// <summary>
    /// MonoPInvokeCallback lets this static method be handed to native Lua as a callback under
    /// ahead-of-time compilation. Preserve keeps Unity's code stripping from removing it, because
    /// it is reached only through the delegate passed in reg and never by a direct call.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int SetAnalyticsCollectionEnabled_s(System.IntPtr l)
    {
        // The try covers the argument read as well as the SDK call, so a bad argument and a
        // failing call both end in the same catch.
        try
        {
            bool a1;
            // Static calls have no self object below the arguments, so the first argument sits at
            // index 1; the converted boolean lands in a1.
            SLua.LuaObject.checkType(l, 1, out a1);
            Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(a1);
            // True signals that the call went through. It is pushed alone because
            // SetAnalyticsCollectionEnabled has no result to hand back.
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (System.Exception e)
        {
            // SLua's error helper reports the exception to Lua, and its return value is passed
            // straight through as this function's result count, so nothing else is pushed here.
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Same attributes as the other wrappers. This is the only wrapper here that picks among
    /// several SDK overloads at run time, because Lua arguments carry no static types that could
    /// select one at compile time.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int LogEvent_s(System.IntPtr l)
    {
        try
        {
            // argc is the number of arguments Lua passed, read from the stack top. The branches
            // below test it in order, and the first test that passes decides which overload runs.
            int argc = SLua.LuaDLL.lua_gettop(l);
            // One argument means an event name with no parameters; it is read as a string from
            // index 1.
            if (argc == 1)
            {
                string a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                Firebase.Analytics.FirebaseAnalytics.LogEvent(a1);
                // Success flag only, since LogEvent has no return value.
                SLua.LuaObject.pushValue(l, true);
                return 1;
            }
            else if (argc == 2)
            {
                string a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                Firebase.Analytics.Parameter[] a2;
                // checkParams gathers the values from index 2 onward into a Parameter array, so
                // this overload receives every parameter in one call. Any conversion error
                // surfaces in the catch and never reaches the typed three-argument branches below.
                SLua.LuaObject.checkParams(l, 2, out a2);
                Firebase.Analytics.FirebaseAnalytics.LogEvent(a1, a2);
                SLua.LuaObject.pushValue(l, true);
                return 1;
            }
            else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(int)))
            {
                string a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                string a2;
                SLua.LuaObject.checkType(l, 2, out a2);
                int a3;
                SLua.LuaObject.checkType(l, 3, out a3);
                // Example: LogEvent(name, param, 5), with 5 accepted by the int check above, calls
                // the (string, string, int) overload here.
                Firebase.Analytics.FirebaseAnalytics.LogEvent(a1, a2, a3);
                SLua.LuaObject.pushValue(l, true);
                return 1;
            }
            else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(string)))
            {
                string a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                string a2;
                SLua.LuaObject.checkType(l, 2, out a2);
                string a3;
                SLua.LuaObject.checkType(l, 3, out a3);
                // All three values are forwarded in stack order: event name, parameter name,
                // parameter value.
                Firebase.Analytics.FirebaseAnalytics.LogEvent(a1, a2, a3);
                SLua.LuaObject.pushValue(l, true);
                return 1;
            }
            else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(double)))
            {
                string a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                string a2;
                SLua.LuaObject.checkType(l, 2, out a2);
                double a3;
                SLua.LuaObject.checkType(l, 3, out a3);
                // The (string, string, double) overload is chosen at compile time here, because a3
                // is declared as double.
                Firebase.Analytics.FirebaseAnalytics.LogEvent(a1, a2, a3);
                SLua.LuaObject.pushValue(l, true);
                return 1;
            }
            else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(long)))
            {
                string a1;
                SLua.LuaObject.checkType(l, 1, out a1);
                string a2;
                SLua.LuaObject.checkType(l, 2, out a2);
                long a3;
                SLua.LuaObject.checkType(l, 3, out a3);
                // The (string, string, long) overload is picked statically from a3's declared
                // type.
                Firebase.Analytics.FirebaseAnalytics.LogEvent(a1, a2, a3);
                SLua.LuaObject.pushValue(l, true);
                return 1;
            }
            // Reached when no branch matched, for example with zero arguments, four or more, or
            // three whose types fit none of the four overloads. Instead of throwing, the wrapper
            // reports false plus a message, so it returns 2 rather than 1.
            SLua.LuaObject.pushValue(l, false);
            SLua.LuaDLL.lua_pushstring(l, "No matched override function LogEvent to call");
            return 2;
        }
        catch (System.Exception e)
        {
            // Only exceptions thrown inside a chosen branch end up here. A call that matches no
            // branch is reported above without an exception.
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Same attribute pair as every wrapper here, needed for the native callback and to survive
    /// stripping.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int SetUserProperty_s(System.IntPtr l)
    {
        try
        {
            string a1;
            // Index 1 is the property name and index 2 its value. Both are plain strings, so
            // swapped arguments from Lua are not detected on this side.
            SLua.LuaObject.checkType(l, 1, out a1);
            string a2;
            SLua.LuaObject.checkType(l, 2, out a2);
            // Forwarded in stack order; no validation of either string happens in the wrapper.
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(a1, a2);
            SLua.LuaObject.pushValue(l, true);
            // One value, the success flag, because the SDK call returns nothing.
            return 1;
        }
        catch (System.Exception e)
        {
            // A conversion failure on either argument or a failure inside the SDK call is reported
            // to Lua from here.
            return SLua.LuaObject.error(l, e);
        }
    }
    
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int SetUserId_s(System.IntPtr l)
    {
        try
        {
            string a1;
            SLua.LuaObject.checkType(l, 1, out a1);
            // The id is passed through unchanged; the wrapper does no trimming or length check.
            Firebase.Analytics.FirebaseAnalytics.SetUserId(a1);
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (System.Exception e)
        {
            // Any exception from reading the argument or from the SDK call is routed back to Lua
            // here.
            return SLua.LuaObject.error(l, e);
        }
    }
    
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int SetCurrentScreen_s(System.IntPtr l)
    {
        try
        {
            string a1;
            SLua.LuaObject.checkType(l, 1, out a1);
            string a2;
            SLua.LuaObject.checkType(l, 2, out a2);
            // The two strings are forwarded in the same order they were read from the stack.
            Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(a1, a2);
            SLua.LuaObject.pushValue(l, true);
            // Success flag only; the screen call has no result.
            return 1;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Read-only property getter for EventAddPaymentInfo, bound in reg with no setter. Like every
    /// getter below, it pushes true and then the SDK constant and returns 2, the flag-then-value
    /// layout used by all property getters in this file.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventAddPaymentInfo(System.IntPtr l)
    {
        try
        {
            // The flag has to go first. Reversing the two pushes would put the constant where the
            // success flag is expected.
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventAddPaymentInfo);
            // 2 counts both pushes; returning 1 would drop the constant and leave only the flag.
            return 2;
        }
        catch (System.Exception e)
        {
            // Reading a static SDK member is the only work done, but any exception is still turned
            // into a Lua error here rather than escaping.
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventAddToCart. Its value fits LogEvent's first argument, the event name.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventAddToCart(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventAddToCart);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventAddToWishlist; it has the same two-value layout and no setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventAddToWishlist(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventAddToWishlist);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventAppOpen. The value is read from the SDK on each access rather than cached on
    /// this side.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventAppOpen(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventAppOpen);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventBeginCheckout, an event name usable as LogEvent's first argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventBeginCheckout(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventBeginCheckout);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventCampaignDetails; it is registered read-only in reg.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventCampaignDetails(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventCampaignDetails);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventCheckoutProgress; it pushes true and then the constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventCheckoutProgress(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventCheckoutProgress);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventEarnVirtualCurrency. Its value fits LogEvent's name argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventEarnVirtualCurrency(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventEarnVirtualCurrency);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventEcommercePurchase; it follows the same pattern and has no setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventEcommercePurchase(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventEcommercePurchase);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventGenerateLead. Its value is read from the SDK at each access.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventGenerateLead(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventGenerateLead);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventJoinGroup, an event name suited to LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventJoinGroup(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventJoinGroup);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventLevelUp; it returns two values, flag then constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventLevelUp(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventLevelUp);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventLogin. Like the others, it is registered in reg without a setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventLogin(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventLogin);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventPostScore. Its value fits LogEvent's first argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventPostScore(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventPostScore);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventPresentOffer; it uses the same flag-then-value layout.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventPresentOffer(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventPresentOffer);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventPurchaseRefund; it is read-only from Lua.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventPurchaseRefund(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventPurchaseRefund);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventRemoveFromCart, an event name usable with LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventRemoveFromCart(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventRemoveFromCart);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventSearch. Its value is fetched from the SDK on each access.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventSearch(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventSearch);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventSelectContent; it pushes true and then the constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventSelectContent(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventSelectContent);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventSetCheckoutOption; it is registered with no setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventSetCheckoutOption(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventSetCheckoutOption);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventShare. Its value fits LogEvent's name argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventShare(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventShare);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventSignUp; it follows the same two-value pattern.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventSignUp(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventSignUp);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventSpendVirtualCurrency, an event name suited to LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventSpendVirtualCurrency(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventSpendVirtualCurrency);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventTutorialBegin; it is read-only through this binding.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventTutorialBegin(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventTutorialBegin);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventTutorialComplete; it returns flag then constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventTutorialComplete(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventTutorialComplete);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventUnlockAchievement. Its value fits LogEvent's first argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventUnlockAchievement(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventUnlockAchievement);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventViewItem; it uses the same layout as every getter here.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventViewItem(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventViewItem);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventViewItemList; it is registered without a setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventViewItemList(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventViewItemList);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventViewSearchResults, an event name usable with LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventViewSearchResults(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventViewSearchResults);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventLevelStart; it pushes true and then the SDK constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventLevelStart(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventLevelStart);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for EventLevelEnd, the last of the event-name getters.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EventLevelEnd(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.EventLevelEnd);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// First of the parameter-name getters. Their values fit the second argument of LogEvent's
    /// three-argument forms, the parameter name, and they use the same flag-then-value layout as
    /// the event getters.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterAchievementId(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterAchievementId);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterAdNetworkClickID, a parameter name for LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterAdNetworkClickID(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterAdNetworkClickID);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterAffiliation; it is registered read-only in reg.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterAffiliation(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterAffiliation);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCampaign; it pushes true and then the constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCampaign(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCampaign);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCharacter. Its value fits LogEvent's parameter-name argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCharacter(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCharacter);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCheckoutStep; it returns two values.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCheckoutStep(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCheckoutStep);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCheckoutOption; it has no setter from Lua.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCheckoutOption(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCheckoutOption);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterContent, a parameter name usable with LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterContent(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterContent);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterContentType; it follows the same pattern.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterContentType(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterContentType);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCoupon. Its value is read from the SDK per access.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCoupon(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCoupon);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCP1; it has the same two-value layout and is read-only.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCP1(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCP1);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCreativeName, a parameter name for LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCreativeName(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCreativeName);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCreativeSlot; it pushes flag then constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCreativeSlot(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCreativeSlot);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterCurrency. Its value fits LogEvent's second argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterCurrency(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterCurrency);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterDestination; it is registered without a setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterDestination(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterDestination);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterEndDate; it uses the same flag-then-value layout.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterEndDate(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterEndDate);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterFlightNumber, a parameter name usable with LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterFlightNumber(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterFlightNumber);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterGroupId; it returns 2, flag and constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterGroupId(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterGroupId);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterIndex; it is read-only from Lua.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterIndex(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterIndex);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemBrand. Its value fits LogEvent's parameter-name argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemBrand(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemBrand);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemCategory; it follows the same pattern.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemCategory(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemCategory);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemId; its value is read from the SDK at each access.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemId(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemId);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemLocationId, a parameter name for LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemLocationId(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemLocationId);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemName; it pushes true and then the constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemName(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemName);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemList; it is registered with no setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemList(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemList);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterItemVariant. Its value fits LogEvent's second argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterItemVariant(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterItemVariant);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterLevel; it uses the same two-value layout.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterLevel(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterLevel);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterLocation; it is read-only through this binding.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterLocation(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterLocation);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterMedium, a parameter name usable with LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterMedium(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterMedium);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterNumberOfNights; it returns flag then constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterNumberOfNights(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterNumberOfNights);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterNumberOfPassengers; it follows the same pattern.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterNumberOfPassengers(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterNumberOfPassengers);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterNumberOfRooms. Its value fits LogEvent's parameter-name argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterNumberOfRooms(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterNumberOfRooms);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterOrigin; it is registered without a setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterOrigin(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterOrigin);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterPrice; it pushes true and then the constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterPrice(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterPrice);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterQuantity, a parameter name for LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterQuantity(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterQuantity);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterScore; it has the same flag-then-value layout.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterScore(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterScore);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterSearchTerm; it is read-only from Lua.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterSearchTerm(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterSearchTerm);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterShipping. Its value fits LogEvent's second argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterShipping(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterShipping);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterSignUpMethod, a parameter name and distinct from the user-property
    /// constant at the end of the file.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterSignUpMethod(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterSignUpMethod);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterSource; it returns two values.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterSource(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterSource);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterStartDate; it follows the same pattern.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterStartDate(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterStartDate);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterTax, a parameter name usable with LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterTax(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterTax);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterTerm; it is registered with no setter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterTerm(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterTerm);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterTransactionId; it pushes flag then constant.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterTransactionId(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterTransactionId);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterTravelClass. Its value fits LogEvent's parameter-name argument.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterTravelClass(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterTravelClass);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterValue; it uses the same two-value layout.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterValue(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterValue);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterVirtualCurrencyName; it is read-only through this binding.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterVirtualCurrencyName(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterLevelName, a parameter name for LogEvent.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterLevelName(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterLevelName);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for ParameterSuccess, the last parameter-name getter.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_ParameterSuccess(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.ParameterSuccess);
            return 2;
        }
        catch (System.Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Getter for UserPropertySignUpMethod, the one user-property name exposed here. Its value fits
    /// SetUserProperty's first argument, the property name.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_UserPropertySignUpMethod(System.IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            // The value comes from the SDK at each access, in the same slot as every other
            // getter's constant.
            SLua.LuaObject.pushValue(l, Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod);
            return 2;
        }
        catch (System.Exception e)
        {
            // The same error path as the other getters: the exception is reported to Lua and the
            // helper's count is returned.
            return SLua.LuaObject.error(l, e);
        }
    }
    
    /// <summary>
    /// Binds every wrapper into a Lua state and must run before Lua code can use any of them. It is
    /// called directly and not through native Lua, so it carries Preserve but not
    /// MonoPInvokeCallback.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    static public void reg(System.IntPtr l)
    {
        // Opens the table for the full type name, and every addMember below writes into it, so
        // this call has to come first.
        SLua.LuaObject.getTypeTable(l, "Firebase.Analytics.FirebaseAnalytics");
        // Static methods are added by delegate alone, with no name string passed here.
        SLua.LuaObject.addMember(l, SetAnalyticsCollectionEnabled_s);
        // One entry serves all LogEvent forms, because overload choice happens inside LogEvent_s
        // at call time.
        SLua.LuaObject.addMember(l, LogEvent_s);
        SLua.LuaObject.addMember(l, SetUserProperty_s);
        SLua.LuaObject.addMember(l, SetUserId_s);
        SLua.LuaObject.addMember(l, SetCurrentScreen_s);
        // Properties take a name string, a getter, null where a setter would go, and false as the
        // final flag. No setter is supplied, so the binding offers no write path for these names.
        SLua.LuaObject.addMember(l, "EventAddPaymentInfo", get_EventAddPaymentInfo, null, false);
        SLua.LuaObject.addMember(l, "EventAddToCart", get_EventAddToCart, null, false);
        SLua.LuaObject.addMember(l, "EventAddToWishlist", get_EventAddToWishlist, null, false);
        SLua.LuaObject.addMember(l, "EventAppOpen", get_EventAppOpen, null, false);
        SLua.LuaObject.addMember(l, "EventBeginCheckout", get_EventBeginCheckout, null, false);
        SLua.LuaObject.addMember(l, "EventCampaignDetails", get_EventCampaignDetails, null, false);
        SLua.LuaObject.addMember(l, "EventCheckoutProgress", get_EventCheckoutProgress, null, false);
        SLua.LuaObject.addMember(l, "EventEarnVirtualCurrency", get_EventEarnVirtualCurrency, null, false);
        SLua.LuaObject.addMember(l, "EventEcommercePurchase", get_EventEcommercePurchase, null, false);
        SLua.LuaObject.addMember(l, "EventGenerateLead", get_EventGenerateLead, null, false);
        SLua.LuaObject.addMember(l, "EventJoinGroup", get_EventJoinGroup, null, false);
        SLua.LuaObject.addMember(l, "EventLevelUp", get_EventLevelUp, null, false);
        SLua.LuaObject.addMember(l, "EventLogin", get_EventLogin, null, false);
        SLua.LuaObject.addMember(l, "EventPostScore", get_EventPostScore, null, false);
        SLua.LuaObject.addMember(l, "EventPresentOffer", get_EventPresentOffer, null, false);
        SLua.LuaObject.addMember(l, "EventPurchaseRefund", get_EventPurchaseRefund, null, false);
        SLua.LuaObject.addMember(l, "EventRemoveFromCart", get_EventRemoveFromCart, null, false);
        SLua.LuaObject.addMember(l, "EventSearch", get_EventSearch, null, false);
        SLua.LuaObject.addMember(l, "EventSelectContent", get_EventSelectContent, null, false);
        SLua.LuaObject.addMember(l, "EventSetCheckoutOption", get_EventSetCheckoutOption, null, false);
        SLua.LuaObject.addMember(l, "EventShare", get_EventShare, null, false);
        SLua.LuaObject.addMember(l, "EventSignUp", get_EventSignUp, null, false);
        SLua.LuaObject.addMember(l, "EventSpendVirtualCurrency", get_EventSpendVirtualCurrency, null, false);
        SLua.LuaObject.addMember(l, "EventTutorialBegin", get_EventTutorialBegin, null, false);
        SLua.LuaObject.addMember(l, "EventTutorialComplete", get_EventTutorialComplete, null, false);
        SLua.LuaObject.addMember(l, "EventUnlockAchievement", get_EventUnlockAchievement, null, false);
        SLua.LuaObject.addMember(l, "EventViewItem", get_EventViewItem, null, false);
        SLua.LuaObject.addMember(l, "EventViewItemList", get_EventViewItemList, null, false);
        SLua.LuaObject.addMember(l, "EventViewSearchResults", get_EventViewSearchResults, null, false);
        SLua.LuaObject.addMember(l, "EventLevelStart", get_EventLevelStart, null, false);
        SLua.LuaObject.addMember(l, "EventLevelEnd", get_EventLevelEnd, null, false);
        // Parameter-name properties start here and use the same getter-only pattern.
        SLua.LuaObject.addMember(l, "ParameterAchievementId", get_ParameterAchievementId, null, false);
        SLua.LuaObject.addMember(l, "ParameterAdNetworkClickID", get_ParameterAdNetworkClickID, null, false);
        SLua.LuaObject.addMember(l, "ParameterAffiliation", get_ParameterAffiliation, null, false);
        SLua.LuaObject.addMember(l, "ParameterCampaign", get_ParameterCampaign, null, false);
        SLua.LuaObject.addMember(l, "ParameterCharacter", get_ParameterCharacter, null, false);
        SLua.LuaObject.addMember(l, "ParameterCheckoutStep", get_ParameterCheckoutStep, null, false);
        SLua.LuaObject.addMember(l, "ParameterCheckoutOption", get_ParameterCheckoutOption, null, false);
        SLua.LuaObject.addMember(l, "ParameterContent", get_ParameterContent, null, false);
        SLua.LuaObject.addMember(l, "ParameterContentType", get_ParameterContentType, null, false);
        SLua.LuaObject.addMember(l, "ParameterCoupon", get_ParameterCoupon, null, false);
        // Registered under the same name as the SDK member, so Lua code uses that exact spelling.
        SLua.LuaObject.addMember(l, "ParameterCP1", get_ParameterCP1, null, false);
        SLua.LuaObject.addMember(l, "ParameterCreativeName", get_ParameterCreativeName, null, false);
        SLua.LuaObject.addMember(l, "ParameterCreativeSlot", get_ParameterCreativeSlot, null, false);
        SLua.LuaObject.addMember(l, "ParameterCurrency", get_ParameterCurrency, null, false);
        SLua.LuaObject.addMember(l, "ParameterDestination", get_ParameterDestination, null, false);
        SLua.LuaObject.addMember(l, "ParameterEndDate", get_ParameterEndDate, null, false);
        SLua.LuaObject.addMember(l, "ParameterFlightNumber", get_ParameterFlightNumber, null, false);
        SLua.LuaObject.addMember(l, "ParameterGroupId", get_ParameterGroupId, null, false);
        SLua.LuaObject.addMember(l, "ParameterIndex", get_ParameterIndex, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemBrand", get_ParameterItemBrand, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemCategory", get_ParameterItemCategory, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemId", get_ParameterItemId, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemLocationId", get_ParameterItemLocationId, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemName", get_ParameterItemName, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemList", get_ParameterItemList, null, false);
        SLua.LuaObject.addMember(l, "ParameterItemVariant", get_ParameterItemVariant, null, false);
        SLua.LuaObject.addMember(l, "ParameterLevel", get_ParameterLevel, null, false);
        SLua.LuaObject.addMember(l, "ParameterLocation", get_ParameterLocation, null, false);
        SLua.LuaObject.addMember(l, "ParameterMedium", get_ParameterMedium, null, false);
        SLua.LuaObject.addMember(l, "ParameterNumberOfNights", get_ParameterNumberOfNights, null, false);
        SLua.LuaObject.addMember(l, "ParameterNumberOfPassengers", get_ParameterNumberOfPassengers, null, false);
        SLua.LuaObject.addMember(l, "ParameterNumberOfRooms", get_ParameterNumberOfRooms, null, false);
        SLua.LuaObject.addMember(l, "ParameterOrigin", get_ParameterOrigin, null, false);
        SLua.LuaObject.addMember(l, "ParameterPrice", get_ParameterPrice, null, false);
        SLua.LuaObject.addMember(l, "ParameterQuantity", get_ParameterQuantity, null, false);
        SLua.LuaObject.addMember(l, "ParameterScore", get_ParameterScore, null, false);
        SLua.LuaObject.addMember(l, "ParameterSearchTerm", get_ParameterSearchTerm, null, false);
        SLua.LuaObject.addMember(l, "ParameterShipping", get_ParameterShipping, null, false);
        SLua.LuaObject.addMember(l, "ParameterSignUpMethod", get_ParameterSignUpMethod, null, false);
        SLua.LuaObject.addMember(l, "ParameterSource", get_ParameterSource, null, false);
        SLua.LuaObject.addMember(l, "ParameterStartDate", get_ParameterStartDate, null, false);
        SLua.LuaObject.addMember(l, "ParameterTax", get_ParameterTax, null, false);
        SLua.LuaObject.addMember(l, "ParameterTerm", get_ParameterTerm, null, false);
        SLua.LuaObject.addMember(l, "ParameterTransactionId", get_ParameterTransactionId, null, false);
        SLua.LuaObject.addMember(l, "ParameterTravelClass", get_ParameterTravelClass, null, false);
        SLua.LuaObject.addMember(l, "ParameterValue", get_ParameterValue, null, false);
        SLua.LuaObject.addMember(l, "ParameterVirtualCurrencyName", get_ParameterVirtualCurrencyName, null, false);
        SLua.LuaObject.addMember(l, "ParameterLevelName", get_ParameterLevelName, null, false);
        SLua.LuaObject.addMember(l, "ParameterSuccess", get_ParameterSuccess, null, false);
        // The user-property name constant is registered the same way, getter only.
        SLua.LuaObject.addMember(l, "UserPropertySignUpMethod", get_UserPropertySignUpMethod, null, false);
        // Finishes registration by building the metatable for the FirebaseAnalytics type after all
        // members are in place. Null is passed where a constructor function would go, so no
        // constructor is registered here.
        SLua.LuaObject.createTypeMetatable(l, null, typeof(Firebase.Analytics.FirebaseAnalytics));
    }
}
