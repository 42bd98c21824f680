/*
 * Lets Lua scripts drive a text gradient switcher component, with one Color array per edge as well
 * as the index and the two switching calls. The array setters read a value from stack slot 2
 * through checkArray and replace the whole field. The getters push the true flag and then the
 * stored array. Every callback follows one pattern: fetch the component from slot 1, act, push
 * values and return their count, or route any exception to error.
 */
using System;
using SLua;
using UnityEngine;

/// <summary>
/// Lua binding for NorbeMex.UITextGradientSwitcher, exposing the index, the switching methods and
/// the four edge colour arrays.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_NorbeMex_UITextGradientSwitcher : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetColorByIndex(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			System.Int32 a1;
			// An integer is required at slot 2. For example, obj:SetColorByIndex(1) passes 1
			// straight to the component, which alone decides what that index selects.
			checkType(l,2,out a1);
			self.SetColorByIndex(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	/// <summary>
	/// Both method callbacks push only the true flag and return 1; nothing from the component call
	/// is sent back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int AutoSwitchColor(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			self.AutoSwitchColor();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_colorsLeft(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.colorsLeft);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_colorsLeft(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			UnityEngine.Color[] v;
			// checkArray converts the Lua value at slot 2 to Color[]. If it throws, the field
			// keeps its previous array because the assignment below is never reached.
			checkArray(l,2,out v);
			self.colorsLeft=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_colorsRight(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.colorsRight);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_colorsRight(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			UnityEngine.Color[] v;
			checkArray(l,2,out v);
			self.colorsRight=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_colorsTop(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.colorsTop);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_colorsTop(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			UnityEngine.Color[] v;
			checkArray(l,2,out v);
			self.colorsTop=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_colorsBottom(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.colorsBottom);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_colorsBottom(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			UnityEngine.Color[] v;
			checkArray(l,2,out v);
			// Only the chosen edge array changes; the other three arrays and currentIndex are
			// untouched.
			self.colorsBottom=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_currentIndex(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.currentIndex);
			return 2;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_currentIndex(IntPtr l)
	{
		try
		{
			NorbeMex.UITextGradientSwitcher self=(NorbeMex.UITextGradientSwitcher)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			// Assigning currentIndex stores the number only; unlike SetColorByIndex, nothing on
			// the component is called from here.
			self.currentIndex=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e)
		{
			return error(l,e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l)
	{
		getTypeTable(l,"NorbeMex.UITextGradientSwitcher");
		addMember(l,SetColorByIndex);
		addMember(l,AutoSwitchColor);
		// Each edge array gets its own getter and setter pair, so Lua can replace one edge without
		// touching the others.
		addMember(l,"colorsLeft",get_colorsLeft,set_colorsLeft,true);
		addMember(l,"colorsRight",get_colorsRight,set_colorsRight,true);
		addMember(l,"colorsTop",get_colorsTop,set_colorsTop,true);
		addMember(l,"colorsBottom",get_colorsBottom,set_colorsBottom,true);
		addMember(l,"currentIndex",get_currentIndex,set_currentIndex,true);
		// No constructor function is given here, and MonoBehaviour is named as the parent type for
		// this metatable.
		createTypeMetatable(l,null, typeof(NorbeMex.UITextGradientSwitcher),typeof(UnityEngine.MonoBehaviour));
	}
}
