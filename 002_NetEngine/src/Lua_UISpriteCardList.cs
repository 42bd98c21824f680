/*
 * Exposes a UISpriteCardList component to Lua through SLua. Each static function takes the Lua
 * state, reads the target object from stack slot 1 with checkSelf and any argument from slot 2,
 * calls or assigns the matching member, then pushes true followed by any result. The returned
 * integer is how many values were pushed, so calls and setters return 1 and getters return 2.
 * Exceptions are caught and passed to error rather than escaping into native Lua code. reg
 * installs all of these into the UISpriteCardList type table, and Lua can only reach them after it
 * has run for that state.
 */
using System;
using SLua;
[UnityEngine.Scripting.Preserve]
public class Lua_UISpriteCardList : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnEndDrag(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			// The event data is read from slot 2; if that slot holds the wrong type, checkType
			// throws, control jumps to the catch and OnEndDrag is never called.
			checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
			self.OnEndDrag(a1);
			// Only the success flag goes back, so Lua receives a single value and learns nothing
			// about what the drag handler changed.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// error reports the exception to the Lua side; this path replaces the normal true
			// result.
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnBeginDrag(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			// Same argument handling as OnEndDrag: a bad slot-2 value stops the call before
			// OnBeginDrag runs.
			checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
			self.OnBeginDrag(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OverrideChildCount(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			int a1;
			// The integer argument is taken from slot 2 and handed through unchanged; no range
			// check happens here.
			checkType(l,2,out a1);
			self.OverrideChildCount(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int AutoFocus(System.IntPtr l) {
		// Same shape as FocusImmediately below: one integer from slot 2, nothing returned but the
		// success flag.
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			int a1;
			checkType(l,2,out a1);
			self.AutoFocus(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int FocusImmediately(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			int a1;
			checkType(l,2,out a1);
			self.FocusImmediately(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_scroll(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			// Getters push true first and the value second, which is why they return 2 rather than
			// 1.
			pushValue(l,true);
			pushValue(l,self.scroll);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_scroll(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			UnityEngine.UI.ScrollRect v;
			checkType<UnityEngine.UI.ScrollRect>(l,2,out v);
			// The field is assigned directly on the component, so a nil from Lua clears the
			// reference if checkType lets it through.
			self.scroll=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_isVertical(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isVertical);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_isVertical(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			// Lua booleans arrive through checkType's bool overload; a non-boolean in slot 2
			// raises and leaves isVertical unchanged.
			self.isVertical=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_minFocusTime(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.minFocusTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_minFocusTime(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			float v;
			// The focus times are read as floats; nothing here checks that minFocusTime stays
			// below maxFocusTime.
			checkType(l,2,out v);
			self.minFocusTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_maxFocusTime(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.maxFocusTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_maxFocusTime(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.maxFocusTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_onFocused(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.onFocused);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_onFocused(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			UnityEngine.Events.UnityEvent v;
			checkType<UnityEngine.Events.UnityEvent>(l,2,out v);
			// This replaces the whole UnityEvent object rather than adding a listener, so
			// listeners already on the old event no longer fire through this field.
			self.onFocused=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_onLostFocused(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.onLostFocused);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_onLostFocused(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			UnityEngine.Events.UnityEvent v;
			checkType<UnityEngine.Events.UnityEvent>(l,2,out v);
			self.onLostFocused=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_focusedIndex(System.IntPtr l) {
		try {
			UISpriteCardList self=(UISpriteCardList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.focusedIndex);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"UISpriteCardList");
		addMember(l,OnEndDrag);
		addMember(l,OnBeginDrag);
		addMember(l,OverrideChildCount);
		addMember(l,AutoFocus);
		addMember(l,FocusImmediately);
		// Each property is registered with its getter and setter; the trailing true marks it as an
		// instance member.
		addMember(l,"scroll",get_scroll,set_scroll,true);
		addMember(l,"isVertical",get_isVertical,set_isVertical,true);
		addMember(l,"minFocusTime",get_minFocusTime,set_minFocusTime,true);
		addMember(l,"maxFocusTime",get_maxFocusTime,set_maxFocusTime,true);
		addMember(l,"onFocused",get_onFocused,set_onFocused,true);
		addMember(l,"onLostFocused",get_onLostFocused,set_onLostFocused,true);
		// Passing null as the setter makes focusedIndex read-only from Lua, matching the absence
		// of a set_focusedIndex function.
		addMember(l,"focusedIndex",get_focusedIndex,null,true);
		// MonoBehaviour is given as the base type, so members not listed above resolve through
		// that type's binding.
		createTypeMetatable(l,null, typeof(UISpriteCardList),typeof(UnityEngine.MonoBehaviour));
	}
}
