/*
 * Imports three native Lua library openers from the same native library that SLua loads. Each
 * takes a Lua state pointer and returns an int, and each is tagged through LualibReg with the Lua
 * module name it opens.
 */
using System;
using System.Runtime.InteropServices;
using SLua;
using Lua3rdDLL = SLua.Lua3rdDLL;

public class LuaThriftDll
{
	const string LUADLL = LuaDLL.LUADLL;

	/// <summary>
	/// MonoPInvokeCallback lets native code call this extern back as a C function under AOT, which
	/// is how Lua runs an opener.
	/// </summary>
	[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl), MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Lua3rdDLL.LualibReg("libluabpack")]
	static public extern int luaopen_libluabpack(IntPtr L);

	[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl), MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Lua3rdDLL.LualibReg("libluabitwise")]
	static public extern int luaopen_libluabitwise(IntPtr L);

	[DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl), MonoPInvokeCallback(typeof(LuaCSFunction))]
	[Lua3rdDLL.LualibReg("liblualongnumber")]
	static public extern int luaopen_liblualongnumber(IntPtr L);

}
