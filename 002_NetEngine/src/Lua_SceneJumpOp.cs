/*
 * Exposes SceneJumpOp to Lua through SLua: each static callback reads its arguments from the Lua
 * stack, calls the matching SceneJumpOp member, pushes true as a success flag followed by any
 * result, and returns how many values it pushed. Any exception is caught and handed to error
 * instead of escaping into the native Lua call. reg builds the type table that binds these
 * callbacks to member names and must run before Lua can use the type.
 */
using SLua;
using System;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_SceneJumpOp : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(IntPtr l)
	{
		try
		{
			SceneJumpOp o;
			System.String a1;
			// The constructor reads its arguments from stack index 2 onward and does not read
			// index 1; the two strings go to SceneJumpOp in the same order.
			checkType(l, 2, out a1);
			System.String a2;
			checkType(l, 3, out a2);
			o = new SceneJumpOp(a1, a2);
			// The success flag goes first and the new object second, which is why the return count
			// is 2.
			pushValue(l, true);
			pushValue(l, o);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Wait(IntPtr l)
	{
		try
		{
			// The instance sits at stack index 1; if checkSelf yields something that is not a
			// SceneJumpOp, the cast throws and the catch reports it through error.
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			self.Wait();
			pushValue(l, true);
			// Only the success flag is pushed, so Lua gets one value back from Wait.
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Pulse(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			self.Pulse();
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Cancel(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			self.Cancel();
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_progress(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			pushValue(l, true);
			// Getters push the flag and then the value, returning 2, so Lua sees the property
			// value after the flag.
			pushValue(l, self.progress);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_progress(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			float v;
			// Stack index 1 holds the instance, so the new value is read from index 2.
			checkType(l, 2, out v);
			self.progress = v;
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_keepWaiting(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			pushValue(l, true);
			pushValue(l, self.keepWaiting);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_from(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			pushValue(l, true);
			pushValue(l, self.from);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_to(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			pushValue(l, true);
			pushValue(l, self.to);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsCanceled(IntPtr l)
	{
		try
		{
			SceneJumpOp self = (SceneJumpOp)checkSelf(l);
			pushValue(l, true);
			pushValue(l, self.IsCanceled);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l)
	{
		getTypeTable(l, "SceneJumpOp");
		addMember(l, Wait);
		addMember(l, Pulse);
		addMember(l, Cancel);
		// Only progress gets a setter; the members below pass null, so Lua can read them but not
		// assign them.
		addMember(l, "progress", get_progress, set_progress, true);
		addMember(l, "keepWaiting", get_keepWaiting, null, true);
		addMember(l, "from", get_from, null, true);
		addMember(l, "to", get_to, null, true);
		addMember(l, "IsCanceled", get_IsCanceled, null, true);
		// Registers the constructor callback and records CustomYieldInstruction as the parent type
		// of the SceneJumpOp metatable.
		createTypeMetatable(l, constructor, typeof(SceneJumpOp), typeof(UnityEngine.CustomYieldInstruction));
	}
}
