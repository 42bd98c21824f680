/*
 * Holds only the native Lua library name taken from SLua's LuaDLL, and imports no functions from
 * it.
 */
using SLua;
using Lua3rdDLL = SLua.Lua3rdDLL;

public class LuaSqlite3Dll
{
	const string LUADLL = LuaDLL.LUADLL;

}
