/*
 * Registers ToSceneMode's three values in a Lua enum table, then pops it.
 */
using SLua;
using System;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_ToSceneMode : LuaObject {
	static public void reg(IntPtr l) {
        getEnumTable(l,"ToSceneMode");
		addMember(l, 0, "Additive");
		addMember(l, 1, "Replace");
		addMember(l, 2, "Single");
        LuaDLL.lua_pop(l, 1);
	}
}
