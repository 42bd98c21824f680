/*
 * Exposes Spine.Event to Lua through SLua. reg fills a type table named "Spine.Event" with the
 * Data, Int, Float and String members and attaches constructor. Each static callback reads its
 * arguments from the Lua stack l and pushes its results back onto it. Every callback pushes true
 * before any result and returns how many values it pushed, so constructor and getters return 2 and
 * setters return 1. Any exception raised while reading arguments or touching the event is caught
 * and passed to error, whose return value becomes the callback's result.
 */
using System;
using SLua;
using UnityEngine.Scripting;

/// <summary>
/// Preserve keeps Unity's code stripping from removing this class, whose callbacks are handed to
/// SLua as delegates in reg.
/// </summary>
[Preserve]
public class Lua_Spine_Event : LuaObject
{
    public Lua_Spine_Event()
    {
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            Spine.Event o;
            Spine.EventData a1;
            // The EventData argument is read from stack slot 2, not slot 1, and the new event is
            // built only after that read succeeds.
            checkType<Spine.EventData>(l, 2, out a1);
            o = new Spine.Event(a1);
            pushValue(l, true);
            pushValue(l, o);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Data(IntPtr l)
    {
        try
        {
            // The cast throws InvalidCastException when slot 1 holds something other than a
            // Spine.Event, and the catch below turns that into an error result.
            Spine.Event self = (Spine.Event)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.Data);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Int(IntPtr l)
    {
        try
        {
            Spine.Event self = (Spine.Event)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.Int);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_Int(IntPtr l)
    {
        try
        {
            Spine.Event self = (Spine.Event)checkSelf(l);
            System.Int32 v;
            // The new value is read from slot 2, after self in slot 1, and is stored only if both
            // reads succeed.
            checkType(l, 2, out v);
            self.Int = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Float(IntPtr l)
    {
        try
        {
            Spine.Event self = (Spine.Event)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.Float);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_Float(IntPtr l)
    {
        try
        {
            Spine.Event self = (Spine.Event)checkSelf(l);
            System.Single v;
            // The value is read as a single-precision float, matching the type of Float.
            checkType(l, 2, out v);
            self.Float = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_String(IntPtr l)
    {
        try
        {
            Spine.Event self = (Spine.Event)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.String);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute, MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_String(IntPtr l)
    {
        try
        {
            Spine.Event self = (Spine.Event)checkSelf(l);
            System.String v;
            checkType(l, 2, out v);
            self.String = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [PreserveAttribute]
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "Spine.Event");
        // Data is given a null setter, so Lua can read it but not assign it, while Int, Float and
        // String each get a getter and a setter.
        addMember(l, "Data", get_Data, null, true);
        addMember(l, "Int", get_Int, set_Int, true);
        addMember(l, "Float", get_Float, set_Float, true);
        addMember(l, "String", get_String, set_String, true);
        // Finishes registration by binding constructor as the way Lua creates a new Spine.Event.
        createTypeMetatable(l, constructor, typeof(Spine.Event));
    }
}
