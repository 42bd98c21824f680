/*
 * Exposes a text font switcher component to Lua in the same shape as the colour binding, adding a
 * text property that Lua can only read. reg fills the type table and then passes MonoBehaviour to
 * createTypeMetatable as the parent type. Each callback takes the component from stack slot 1,
 * acts on it, and returns how many values it pushed.
 */
using System;
using SLua;
using UnityEngine;

/// <summary>
/// Lua binding for NorbeMex.UITextFontSwitcher, following the same convention of a leading true
/// result on success.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_NorbeMex_UITextFontSwitcher : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetFontByIndex(IntPtr l)
	{
		try
		{
			NorbeMex.UITextFontSwitcher self=(NorbeMex.UITextFontSwitcher)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			self.SetFontByIndex(a1);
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
	static public int AutoSwitchFont(IntPtr l)
	{
		try
		{
			NorbeMex.UITextFontSwitcher self=(NorbeMex.UITextFontSwitcher)checkSelf(l);
			self.AutoSwitchFont();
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
	static public int get_text(IntPtr l)
	{
		try
		{
			NorbeMex.UITextFontSwitcher self=(NorbeMex.UITextFontSwitcher)checkSelf(l);
			// Getters push two values, the true flag and then the field, and return 2 to report
			// both.
			pushValue(l,true);
			pushValue(l,self.text);
			return 2;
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
			NorbeMex.UITextFontSwitcher self=(NorbeMex.UITextFontSwitcher)checkSelf(l);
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
			NorbeMex.UITextFontSwitcher self=(NorbeMex.UITextFontSwitcher)checkSelf(l);
			System.Int32 v;
			// Argument 2 must convert to Int32; otherwise checkType throws, and the catch hands
			// the exception to error.
			checkType(l,2,out v);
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
		getTypeTable(l,"NorbeMex.UITextFontSwitcher");
		addMember(l,SetFontByIndex);
		addMember(l,AutoSwitchFont);
		// Passing null as the setter gives Lua no way to assign text, unlike currentIndex below.
		addMember(l,"text",get_text,null,true);
		addMember(l,"currentIndex",get_currentIndex,set_currentIndex,true);
		createTypeMetatable(l,null, typeof(NorbeMex.UITextFontSwitcher),typeof(UnityEngine.MonoBehaviour));
	}
}
