/*
 * Exposes the TextPrinter component to Lua scripts through SLua. Each static function reads its
 * receiver and any arguments from the Lua stack, calls the matching TextPrinter member and pushes
 * the results back. It returns the number of values it pushed, and a leading true marks success.
 * Exceptions go to error, and a StartPrint call with no matching overload returns false plus a
 * message. reg fills the Lua type table with these functions and then builds its metatable, so Lua
 * can reach them only after reg has run.
 */
using SLua;
using System;
using UnityEngine;
/// <summary>
/// Preserve keeps Unity's managed code stripping from removing this class. No C# code calls these
/// functions directly; Lua reaches them through the pointers stored by reg.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_TextPrinter : LuaObject
{
    /// <summary>
    /// Marks the method as a native callback so it can be handed to the Lua runtime as a
    /// LuaCSFunction under ahead-of-time compilation.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int StartPrint(IntPtr l)
    {
        try
        {
            // lua_gettop counts every value on the stack, including the TextPrinter receiver.
            // printer:StartPrint() gives 1 and uses the parameterless overload, while
            // printer:StartPrint("abc") gives 2 and passes the string.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                TextPrinter self = (TextPrinter)checkSelf(l);
                self.StartPrint();
                pushValue(l, true);
                return 1;
            }
            else if (argc == 2)
            {
                TextPrinter self = (TextPrinter)checkSelf(l);
                System.String a1;
                checkType(l, 2, out a1);
                self.StartPrint(a1);
                pushValue(l, true);
                return 1;
            }
            // Any other count ends up here, for example a call with two extra arguments giving
            // argc 3. The function then returns two values, false and the message, and raises no
            // exception.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function StartPrint to call");
            return 2;
        }
        catch (Exception e)
        {
            // Exceptions from checkSelf, checkType or TextPrinter itself are handed to error, and
            // its return value becomes this function's result count.
            return error(l, e);
        }
    }
    /// <summary>
    /// The argument count is not checked, so any values after the receiver are ignored rather than
    /// rejected.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int StopPrint(IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            self.StopPrint();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Read-only from Lua because reg passes null as its setter. The current onPrintEnd value is
    /// pushed as it is, after the success flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_onPrintEnd(System.IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.onPrintEnd);
            return 2;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_autoPrint(System.IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.autoPrint);
            return 2;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

    /// <summary>
    /// The new value is read from stack index 2, because index 1 holds the receiver in a property
    /// assignment.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_autoPrint(System.IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            System.Boolean v;
            checkType(l, 2, out v);
            self.autoPrint = v;
            pushValue(l, true);
            return 1;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_charPerSeconds(System.IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.charPerSeconds);
            return 2;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

    /// <summary>
    /// There is no range check, so any float from Lua, including zero or a negative value, is
    /// stored directly in charPerSeconds.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_charPerSeconds(System.IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            System.Single v;
            checkType(l, 2, out v);
            self.charPerSeconds = v;
            pushValue(l, true);
            return 1;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

    /// <summary>
    /// Lua can read isPrinting but not assign it, since reg registers no setter for it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_isPrinting(System.IntPtr l)
    {
        try
        {
            TextPrinter self = (TextPrinter)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.isPrinting);
            return 2;
        }
        catch(Exception e)
        {
            return error(l,e);
        }
    }

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
        getTypeTable(l,"TextPrinter");
        addMember(l,StartPrint);
        addMember(l,StopPrint);
        addMember(l,"onPrintEnd",get_onPrintEnd,null,true);
        addMember(l,"autoPrint",get_autoPrint,set_autoPrint,true);
        addMember(l,"charPerSeconds",get_charPerSeconds,set_charPerSeconds,true);
        addMember(l,"isPrinting",get_isPrinting,null,true);
		// The null constructor means Lua cannot create a TextPrinter by calling the type.
		// MonoBehaviour is given as the parent type for member lookup beyond those registered
		// here.
		createTypeMetatable(l,null, typeof(TextPrinter),typeof(UnityEngine.MonoBehaviour));
	}
}
