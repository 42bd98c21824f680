/*
 * Exposes SceneConfig to Lua through SLua. Each static method here is a native callback that reads
 * its arguments off the Lua stack at l, calls the matching SceneConfig member, and pushes a
 * leading true before any result. This lets the Lua side tell success apart from the error path.
 * reg must run while a Lua state is being set up: it builds the SceneConfig type table, attaches
 * eight Invoke methods and eight write-only event properties, and finishes with a metatable bound
 * to constructor. Every Invoke callback and event setter reads the SceneConfig instance at stack
 * index 1 and its one argument at index 2.
 */
using System;
using SLua;

/// <summary>
/// The Preserve attribute, repeated on every callback, keeps Unity's managed code stripping from
/// removing members that are reached only through the delegates handed over in reg, not through
/// direct C# calls.
/// </summary>
[UnityEngine.Scripting.PreserveAttribute]
public class Lua_SceneConfig : LuaObject
{


    /// <summary>
    /// The callbacks below are static and take all their state from the Lua stack, so this instance
    /// constructor does nothing.
    /// </summary>
    public Lua_SceneConfig()
    {
    }

    /// <summary>
    /// MonoPInvokeCallback lets ahead-of-time builds pass this static method to native Lua as a
    /// function pointer; every callback in both bindings carries it.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int constructor(System.IntPtr l)
    {
        try
        {

            // No arguments are read from the stack, so a SceneConfig built from Lua always comes
            // from the parameterless constructor.
            SceneConfig cw = new SceneConfig();
            LuaObject.pushValue(l, true);
            LuaObject.pushValue(l, cw);
            // The returned count must equal the number of values pushed: the success flag plus the
            // new object make 2.
            return 2;
        }
        catch (Exception e)
        {
            // Any exception, including a failed argument check or cast, is turned into a Lua error
            // by LuaObject.error instead of unwinding through native frames; every callback ends
            // this way.
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokeLeave(System.IntPtr l)
    {
        try
        {

            // checkSelf reads index 1, which a Lua method call such as obj:InvokeLeave(op) fills
            // implicitly; if another type's object is there, the cast throws and the catch reports
            // it.
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            // The SceneJumpOp is taken from index 2; argument errors raised here go through the
            // catch before InvokeLeave runs.
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokeLeave(a1);
            LuaObject.pushValue(l, true);
            // Only the success flag goes back to Lua, so the count is 1.
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    /// <summary>
    /// InvokePreFreeRes and the six Invoke callbacks after it follow InvokeLeave step for step and
    /// differ only in the SceneConfig method they forward to.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokePreFreeRes(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokePreFreeRes(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokePreJump(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokePreJump(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokeJumped(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokeJumped(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokePreLeave(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokePreLeave(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokeProgressUpdate(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            // Progress updates go through the same single SceneJumpOp argument as the other Invoke
            // callbacks; no separate progress value is read from the stack.
            self.InvokeProgressUpdate(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokeDisable(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokeDisable(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int InvokeEnable(System.IntPtr l)
    {
        try
        {

            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);
            SceneJumpOp a1;
            LuaObject.checkType<SceneJumpOp>(l, 2, out a1);
            self.InvokeEnable(a1);
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onPreSceneJump(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            // checkDelegate turns the Lua function at index 2 into an Action<SceneJumpOp> and
            // reports through op how Lua asked for it to be applied.
            int op = LuaObject.checkDelegate(l, 2, out v);

            // op 0 replaces the whole invocation list, 1 appends v, and 2 removes it; any other op
            // value leaves onPreSceneJump unchanged but still reports success. Example: with one
            // C# handler attached, op 1 leaves two handlers, while op 0 leaves only the Lua one.
            if (op == 0) self.onPreSceneJump = v;
            else if (op == 1) self.onPreSceneJump += v;
            else if (op == 2) self.onPreSceneJump -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    /// <summary>
    /// The other seven event setters repeat set_onPreSceneJump exactly, each bound to its own
    /// SceneConfig field.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onSceneJumped(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            if (op == 0) self.onSceneJumped = v;
            else if (op == 1) self.onSceneJumped += v;
            else if (op == 2) self.onSceneJumped -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onSceneLeave(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            if (op == 0) self.onSceneLeave = v;
            else if (op == 1) self.onSceneLeave += v;
            else if (op == 2) self.onSceneLeave -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onPreSceneLeave(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            if (op == 0) self.onPreSceneLeave = v;
            else if (op == 1) self.onPreSceneLeave += v;
            else if (op == 2) self.onPreSceneLeave -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onPreFreeRes(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            if (op == 0) self.onPreFreeRes = v;
            else if (op == 1) self.onPreFreeRes += v;
            else if (op == 2) self.onPreFreeRes -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onProgressUpdate(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            // Because op 0 assigns rather than adds, a Lua assignment here drops any handlers
            // already attached to onProgressUpdate from C#.
            if (op == 0) self.onProgressUpdate = v;
            else if (op == 1) self.onProgressUpdate += v;
            else if (op == 2) self.onProgressUpdate -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onSceneDisable(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            if (op == 0) self.onSceneDisable = v;
            else if (op == 1) self.onSceneDisable += v;
            else if (op == 2) self.onSceneDisable -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.PreserveAttribute]
    static public int set_onSceneEnable(System.IntPtr l)
    {
        try
        {
            SceneConfig self = (SceneConfig)LuaObject.checkSelf(l);

            System.Action<SceneJumpOp> v;
            int op = LuaObject.checkDelegate(l, 2, out v);

            if (op == 0) self.onSceneEnable = v;
            else if (op == 1) self.onSceneEnable += v;
            else if (op == 2) self.onSceneEnable -= v;
            LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return LuaObject.error(l, e);
        }
    }
    [UnityEngine.Scripting.PreserveAttribute]
    static public void reg(IntPtr l)
    {
        // getTypeTable opens the table under the Lua name SceneConfig, and every addMember call
        // after it adds to that open table, so all of them must stay between it and
        // createTypeMetatable.
        getTypeTable(l, "SceneConfig");
        // No name is passed for function members, so the Lua-visible name comes from the callback
        // itself.
        addMember(l, InvokeLeave);
        addMember(l, InvokePreFreeRes);
        addMember(l, InvokePreJump);
        addMember(l, InvokeJumped);
        addMember(l, InvokePreLeave);
        addMember(l, InvokeProgressUpdate);
        addMember(l, InvokeDisable);
        addMember(l, InvokeEnable);
        // Each event has a null getter, so Lua can assign, add or remove handlers but cannot read
        // the delegate back. The trailing true differs from the false used for SceneJumpManager's
        // static properties.
        addMember(l, "onPreSceneJump", null, set_onPreSceneJump, true);
        addMember(l, "onSceneJumped", null, set_onSceneJumped, true);
        addMember(l, "onSceneLeave", null, set_onSceneLeave, true);
        addMember(l, "onPreSceneLeave", null, set_onPreSceneLeave, true);
        addMember(l, "onPreFreeRes", null, set_onPreFreeRes, true);
        addMember(l, "onProgressUpdate", null, set_onProgressUpdate, true);
        addMember(l, "onSceneDisable", null, set_onSceneDisable, true);
        addMember(l, "onSceneEnable", null, set_onSceneEnable, true);
        // createTypeMetatable closes the type table and binds constructor, so calling SceneConfig
        // from Lua creates an instance.
        createTypeMetatable(l, constructor, typeof(SceneConfig));
    }
}
