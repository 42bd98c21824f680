/*
 * Exposes BTParallelSequence to Lua through SLua. Lua can construct one by name and call Loop on
 * it, and reg makes BTBranch its parent type. Both callbacks push true on success and report
 * exceptions through error.
 */
using System;

using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_BTParallelSequence : LuaObject
{
	//====================================================================================
	//[.ctor]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int constructor(IntPtr l)
	{
		try
		{
			string name;
			checkType(l, 2, out name);
			var node = new BTParallelSequence(name);
			pushValue(l, true);
			pushValue(l, (object)node);
			return 2;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	//====================================================================================
	//[Functions]
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	public static int Loop(IntPtr l)
	{
		try
		{
			var node = (BTParallelSequence)checkSelf(l);
			float dt;
			// The delta time comes from index 2, and the extra argument from index 3 is accepted
			// as any object.
			checkType(l, 2, out dt);
			object arg;
			checkType<object>(l, 3, out arg);
			node.Loop(dt, arg);
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	//====================================================================================
	//[Register]
	[UnityEngine.Scripting.Preserve]
	public static void reg(IntPtr l)
	{
		getTypeTable(l, "BTParallelSequence");
		addMember(l, (LuaCSFunction)Loop);
		// Lua gets only the constructor and Loop from this table, and BTBranch is given as the
		// parent type.
		createTypeMetatable(l, constructor, typeof(BTParallelSequence), typeof(BTBranch));
	}
}
