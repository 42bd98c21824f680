/*
 * Exposes a text colour switcher component to Lua: reg builds a type table with two methods and a
 * read-write currentIndex property, then links its metatable to the MonoBehaviour binding as
 * parent. Each callback takes the component from stack slot 1 and any argument from slot 2. It
 * then calls or assigns on the component and returns the number of values it pushed, or passes any
 * exception to error.
 */
using System;
using SLua;
using UnityEngine;

/// <summary>
/// Lua binding for NorbeMex.UITextColorSwitcher; every entry point returns true as its first
/// result so scripts can tell success from a caught error.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_NorbeMex_UITextColorSwitcher : LuaObject
{
	/// <summary>
	/// A Lua call such as obj:SetColorByIndex(3) puts obj in slot 1 and 3 in slot 2, and the single
	/// pushed true is the whole result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetColorByIndex(IntPtr l)
	{
		try
		{
			NorbeMex.UITextColorSwitcher self=(NorbeMex.UITextColorSwitcher)checkSelf(l);
			System.Int32 a1;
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

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int AutoSwitchColor(IntPtr l)
	{
		try
		{
			NorbeMex.UITextColorSwitcher self=(NorbeMex.UITextColorSwitcher)checkSelf(l);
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
	static public int get_currentIndex(IntPtr l)
	{
		try
		{
			NorbeMex.UITextColorSwitcher self=(NorbeMex.UITextColorSwitcher)checkSelf(l);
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
			NorbeMex.UITextColorSwitcher self=(NorbeMex.UITextColorSwitcher)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			// The index is stored as given: this binding does no range check and does not call
			// SetColorByIndex.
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
		getTypeTable(l,"NorbeMex.UITextColorSwitcher");
		addMember(l,SetColorByIndex);
		addMember(l,AutoSwitchColor);
		addMember(l,"currentIndex",get_currentIndex,set_currentIndex,true);
		createTypeMetatable(l,null, typeof(NorbeMex.UITextColorSwitcher),typeof(UnityEngine.MonoBehaviour));
	}
}
