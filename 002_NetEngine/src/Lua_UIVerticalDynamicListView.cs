/*
 * Gives Lua read and write access to the progress float of UIVerticalDynamicListView and adds no
 * methods of its own. reg links the type to UIHorizontalOrVerticalDynamicList as its base, so
 * other members resolve through that type's binding.
 */
using System;
using SLua;
[UnityEngine.Scripting.Preserve]
public class Lua_UIVerticalDynamicListView : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_progress(System.IntPtr l) {
		try {
			UIVerticalDynamicListView self=(UIVerticalDynamicListView)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.progress);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_progress(System.IntPtr l) {
		try {
			UIVerticalDynamicListView self=(UIVerticalDynamicListView)checkSelf(l);
			float v;
			// The value from slot 2 is assigned without clamping to any range.
			checkType(l,2,out v);
			self.progress=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"UIVerticalDynamicListView");
		addMember(l,"progress",get_progress,set_progress,true);
		createTypeMetatable(l,null, typeof(UIVerticalDynamicListView),typeof(UIHorizontalOrVerticalDynamicList));
	}
}
