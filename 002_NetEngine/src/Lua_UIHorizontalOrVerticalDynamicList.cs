/*
 * Exposes a UIHorizontalOrVerticalDynamicList component to Lua through SLua. Each static wrapper
 * takes the component from stack slot 1 and its arguments from slot 2 onward, calls the matching
 * member, then pushes true followed by any result. reg must run against a Lua state to build the
 * type table, bind each wrapper and property accessor under its name and create the metatable;
 * until then script cannot reach any of these wrappers. An exception thrown while reading
 * arguments or inside the called member is caught and handed to error rather than escaping into
 * native Lua code.
 */
using System;
using SLua;
/// <summary>
/// Preserve stops Unity's code stripping from removing this class, whose wrappers no C# code here
/// calls directly; they are reached only through the function pointers reg hands to Lua.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_UIHorizontalOrVerticalDynamicList : LuaObject {
	/// <summary>
	/// MonoPInvokeCallback marks the method as a LuaCSFunction callable from native Lua, which AOT
	/// builds such as IL2CPP need in order to produce a native entry point for it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Setup(IntPtr l) {
		try {
			// Slot 1 holds the object a Lua colon call passes as self; if it is not this component
			// type the cast throws, and the catch below turns that into a Lua error.
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Object[] a1;
			// Slot 2 must be a Lua table, which checkArray converts into an object array.
			checkArray(l,2,out a1);
			System.Single a2;
			checkType(l,3,out a2);
			System.Func<System.Object,System.Object,System.Boolean> a3;
			// Slot 4 is a Lua function wrapped as a delegate taking two objects and returning a
			// bool, passed on to Setup unchanged.
			checkDelegate(l,4,out a3);
			self.Setup(a1,a2,a3);
			// The leading true is a success flag, and returning 1 tells Lua that only this one
			// value was pushed, so Setup gives script nothing else back.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// error reports the exception to the Lua state, and its return value becomes the count
			// of values this wrapper leaves on the stack.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int UpdateDatas(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Object[] a1;
			checkArray(l,2,out a1);
			self.UpdateDatas(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int MarkItemsDirty(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32[] a1;
			// The Lua table at slot 2 is converted element by element into an Int32 array of item
			// indices.
			checkArray(l,2,out a1);
			self.MarkItemsDirty(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int MarkItemDirty(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			// checkType reads the Lua number at slot 2 as an Int32 before it reaches
			// MarkItemDirty.
			checkType(l,2,out a1);
			self.MarkItemDirty(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Clear(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			// Clear takes no arguments, so only slot 1 is read and any extra Lua arguments are
			// ignored.
			self.Clear();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int AppendData(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Object[] a1;
			checkArray(l,2,out a1);
			self.AppendData(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int InsertDataFront(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Object[] a1;
			checkArray(l,2,out a1);
			self.InsertDataFront(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int InsertData(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			// For a call such as list:InsertData(3, items), slot 2 holds 3 and slot 3 holds the
			// items table, so the call becomes InsertData(3, itemsArray).
			checkType(l,2,out a1);
			System.Object[] a2;
			checkArray(l,3,out a2);
			self.InsertData(a1,a2);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OverrideItemSize(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			System.Single a2;
			// Slot 3 is read as a float size, so an integer passed from Lua is accepted as a
			// number too.
			checkType(l,3,out a2);
			self.OverrideItemSize(a1,a2);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int CalculateContentSize(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			System.Int32 a2;
			checkType(l,3,out a2);
			// Value-returning wrappers push the success flag first and the result second, which is
			// why they return 2 instead of 1.
			var ret=self.CalculateContentSize(a1,a2);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int IndexOfData(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Object a1;
			// Reading slot 2 as object accepts any Lua value, so IndexOfData receives whatever
			// conversion SLua makes of it, including null for nil.
			checkType(l,2,out a1);
			var ret=self.IndexOfData(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int IndexOfRendererByData(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Object a1;
			checkType(l,2,out a1);
			var ret=self.IndexOfRendererByData(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int IndexOfRenderer(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			// The Int32 from slot 2 is passed straight through; bounds are left to IndexOfRenderer
			// itself.
			var ret=self.IndexOfRenderer(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetData(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			var ret=self.GetData(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int CalculateProgress(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			// The result follows the success flag, so Lua receives two values: the flag, then the
			// computed progress.
			var ret=self.CalculateProgress(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int UpdateIfDirty(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			// UpdateIfDirty takes no arguments and returns nothing, so only the flag is pushed.
			self.UpdateIfDirty();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_itemContainer(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			// Property getters follow the same pattern as methods: flag first, then the property
			// value, two values in all.
			pushValue(l,self.itemContainer);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_scrollRect(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.scrollRect);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_onRequestItem(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Func<System.Object,System.Int32,UnityEngine.RectTransform> v;
			// checkDelegate reports how the Lua value should be applied; only op 0 assigns the
			// delegate here, and any other op leaves onRequestItem unchanged.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.onRequestItem=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_onReleaseItem(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Action<UnityEngine.RectTransform> v;
			// The same op check applies: onReleaseItem is replaced only when checkDelegate returns
			// 0.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.onReleaseItem=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_minItemSize(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.minItemSize);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_contentSize(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.contentSize);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_progress(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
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
	static public int set_progress(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			System.Single v;
			// The float from slot 2 is assigned to progress as given, with no clamping or
			// validation in this wrapper.
			checkType(l,2,out v);
			self.progress=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_dataCount(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.dataCount);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_renderDataStartIndex(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.renderDataStartIndex);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_renderDataEndIndex(IntPtr l) {
		try {
			UIHorizontalOrVerticalDynamicList self=(UIHorizontalOrVerticalDynamicList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.renderDataEndIndex);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		// Opens the Lua table for this type; every addMember call below writes into it, so this
		// call must come first.
		getTypeTable(l,"UIHorizontalOrVerticalDynamicList");
		// Methods are registered without an explicit name, so each is bound under its own method
		// name.
		addMember(l,Setup);
		addMember(l,UpdateDatas);
		addMember(l,MarkItemsDirty);
		addMember(l,MarkItemDirty);
		addMember(l,Clear);
		addMember(l,AppendData);
		addMember(l,InsertDataFront);
		addMember(l,InsertData);
		addMember(l,OverrideItemSize);
		addMember(l,CalculateContentSize);
		addMember(l,IndexOfData);
		addMember(l,IndexOfRendererByData);
		addMember(l,IndexOfRenderer);
		addMember(l,GetData);
		addMember(l,CalculateProgress);
		addMember(l,UpdateIfDirty);
		// The arguments are name, getter, setter and an instance flag; a null setter makes
		// itemContainer read-only from Lua.
		addMember(l,"itemContainer",get_itemContainer,null,true);
		addMember(l,"scrollRect",get_scrollRect,null,true);
		// A null getter makes onRequestItem write-only: script can assign the callback but cannot
		// read it back.
		addMember(l,"onRequestItem",null,set_onRequestItem,true);
		addMember(l,"onReleaseItem",null,set_onReleaseItem,true);
		addMember(l,"minItemSize",get_minItemSize,null,true);
		addMember(l,"contentSize",get_contentSize,null,true);
		// progress is the only property registered with both a getter and a setter, so it is the
		// only one script can both read and write.
		addMember(l,"progress",get_progress,set_progress,true);
		addMember(l,"dataCount",get_dataCount,null,true);
		addMember(l,"renderDataStartIndex",get_renderDataStartIndex,null,true);
		addMember(l,"renderDataEndIndex",get_renderDataEndIndex,null,true);
		// Closes registration by building the metatable for this type, naming MonoBehaviour as its
		// base so members not registered here can resolve through the base type's table.
		createTypeMetatable(l,null, typeof(UIHorizontalOrVerticalDynamicList),typeof(UnityEngine.MonoBehaviour));
	}
}
