/*
 * Attaches a Lua class to this Unity object: Awake resolves the guid to a Lua file, loads it,
 * calls the class's new, then hands the instance to _AddLuaTable.
 */
using SLua;
using UnityEngine;

public class LuaScript : LuaMonoBehaviour
{
    public string guid;

    public LuaScript()
    {
    }

    private void Awake()
    {
        var fullpath = LuaReferenceCache.GUIDToPath(guid);
        string plugin, className;
        LuaManager.ExtractFullpath(fullpath, out plugin, out className);
        LuaManager.UseFile(plugin, className);
        var table = LuaManager.FindLuaVar(plugin, className) as LuaTable;

        if (table == null)
        {
            Debug.LogErrorFormat("Can not find lua class in plugin = {0},class = {1}", plugin, className);
            return;
        }

        var instance = table.invoke("new") as LuaTable;
        // These fields are set only after new returns, so the Lua constructor cannot read
        // gameObject or transform.
        instance["gameObject"] = gameObject;
        instance["transform"] = transform;
        _AddLuaTable(instance);
    }
}
