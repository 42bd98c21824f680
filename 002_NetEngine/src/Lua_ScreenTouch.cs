/*
 * Exposes ScreenTouch to Lua through SLua. The instance callbacks take the ScreenTouch at stack
 * index 1 and an event object at index 2 and forward the event to the matching handler. The
 * setters let Lua replace, add to or remove from ScreenTouch's static delegate fields, which are
 * shared by every ScreenTouch rather than held per instance. Each callback pushes true and returns
 * 1, and exceptions are passed to error. reg binds the names and registers no constructor.
 */
using SLua;
using System;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_ScreenTouch : LuaObject
{
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnPointerDown(IntPtr l)
	{
		try
		{
			ScreenTouch self = (ScreenTouch)checkSelf(l);
			UnityEngine.EventSystems.BaseEventData a1;
			// Pointer down and up accept the general BaseEventData, while the drag handlers below
			// require the more specific PointerEventData.
			checkType<UnityEngine.EventSystems.BaseEventData>(l, 2, out a1);
			// If the cast or checkType fails, this handler is never reached, and the exception is
			// reported to Lua through the catch.
			self.OnPointerDown(a1);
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
	static public int OnPointerUp(IntPtr l)
	{
		try
		{
			ScreenTouch self = (ScreenTouch)checkSelf(l);
			UnityEngine.EventSystems.BaseEventData a1;
			checkType<UnityEngine.EventSystems.BaseEventData>(l, 2, out a1);
			self.OnPointerUp(a1);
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
	static public int OnDrag(IntPtr l)
	{
		try
		{
			ScreenTouch self = (ScreenTouch)checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			// A Lua value that cannot be checked as PointerEventData makes checkType throw, so
			// OnDrag is not called.
			checkType<UnityEngine.EventSystems.PointerEventData>(l, 2, out a1);
			self.OnDrag(a1);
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
	static public int OnBeginDrag(IntPtr l)
	{
		try
		{
			ScreenTouch self = (ScreenTouch)checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			checkType<UnityEngine.EventSystems.PointerEventData>(l, 2, out a1);
			self.OnBeginDrag(a1);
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
	static public int OnEndDrag(IntPtr l)
	{
		try
		{
			ScreenTouch self = (ScreenTouch)checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			checkType<UnityEngine.EventSystems.PointerEventData>(l, 2, out a1);
			self.OnEndDrag(a1);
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
	static public int set_onDrag(IntPtr l)
	{
		try
		{
			Action<UnityEngine.EventSystems.PointerEventData> v;
			// checkDelegate turns the Lua value at index 2 into an Action and returns an op code:
			// 0 assigns, 1 appends with +=, and 2 removes with -=.
			int op = checkDelegate(l, 2, out v);
			if (op == 0)
			{
				// Plain assignment discards every handler combined into the field before,
				// including ones added from C#.
				ScreenTouch.onDrag = v;
			}
			else if (op == 1)
			{
				ScreenTouch.onDrag += v;
			}
			else if (op == 2)
			{
				// Removing a delegate that is not in the invocation list leaves the field
				// unchanged, and removing the last one leaves it null.
				ScreenTouch.onDrag -= v;
			}
			// True is pushed even when op is none of 0, 1 or 2, in which case the field is left
			// untouched.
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
	static public int set_onDown(IntPtr l)
	{
		try
		{
			Action<UnityEngine.EventSystems.PointerEventData> v;
			// The op handling matches set_onDrag, but it changes onDown.
			int op = checkDelegate(l, 2, out v);
			if (op == 0)
			{
				ScreenTouch.onDown = v;
			}
			else if (op == 1)
			{
				ScreenTouch.onDown += v;
			}
			else if (op == 2)
			{
				ScreenTouch.onDown -= v;
			}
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
	static public int set_onUp(IntPtr l)
	{
		try
		{
			Action<UnityEngine.EventSystems.PointerEventData> v;
			// The op handling matches set_onDrag and applies to the static onUp field.
			int op = checkDelegate(l, 2, out v);
			if (op == 0)
			{
				ScreenTouch.onUp = v;
			}
			else if (op == 1)
			{
				ScreenTouch.onUp += v;
			}
			else if (op == 2)
			{
				ScreenTouch.onUp -= v;
			}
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
	static public int set_onBeginDrag(IntPtr l)
	{
		try
		{
			Action<UnityEngine.EventSystems.PointerEventData> v;
			// The op handling matches set_onDrag and applies to the static onBeginDrag field.
			int op = checkDelegate(l, 2, out v);
			if (op == 0)
			{
				ScreenTouch.onBeginDrag = v;
			}
			else if (op == 1)
			{
				ScreenTouch.onBeginDrag += v;
			}
			else if (op == 2)
			{
				ScreenTouch.onBeginDrag -= v;
			}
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
	static public int set_onEndDrag(IntPtr l)
	{
		try
		{
			Action<UnityEngine.EventSystems.PointerEventData> v;
			// The op handling matches set_onDrag and applies to the static onEndDrag field.
			int op = checkDelegate(l, 2, out v);
			if (op == 0)
			{
				ScreenTouch.onEndDrag = v;
			}
			else if (op == 1)
			{
				ScreenTouch.onEndDrag += v;
			}
			else if (op == 2)
			{
				ScreenTouch.onEndDrag -= v;
			}
			pushValue(l, true);
			return 1;
		}
		catch (Exception e)
		{
			return error(l, e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l)
	{
		getTypeTable(l, "ScreenTouch");
		addMember(l, OnPointerDown);
		addMember(l, OnPointerUp);
		addMember(l, OnDrag);
		addMember(l, OnBeginDrag);
		addMember(l, OnEndDrag);
		// With a null getter the delegate fields are write-only from Lua. The false flag here
		// differs from the true used for SceneJumpOp's instance properties, and these setters
		// write static fields without calling checkSelf.
		addMember(l, "onDrag", null, set_onDrag, false);
		addMember(l, "onDown", null, set_onDown, false);
		addMember(l, "onUp", null, set_onUp, false);
		addMember(l, "onBeginDrag", null, set_onBeginDrag, false);
		addMember(l, "onEndDrag", null, set_onEndDrag, false);
		// No constructor callback is passed, so this binding gives Lua no way to construct a
		// ScreenTouch. MonoBehaviour is recorded as the parent type.
		createTypeMetatable(l, null, typeof(ScreenTouch), typeof(UnityEngine.MonoBehaviour));
	}
}
