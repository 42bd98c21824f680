/*
 * Boots the Lua environment without any view work: setup, bundle loading and plugin environment,
 * then the common plugin, then runs the simulator init data and initLua scripts in that order.
 */
using System.Collections;
using System.Collections.Generic;
using SLua;
using UnityEngine;

public class BattleLocalSimulatorLoader_NoView : MonoBehaviour
{
    public TextAsset simulatorInitData;
    public TextAsset initLua;

    IEnumerator Start()
    {
        UIAssemblyCache.loadMode = UIAssemblyCache.LoadMode.FromAsset;
        yield return LuaManager.Setup(null);
        var bundleManager = LuaManager.bundleManager;
        yield return LuaManager.LoadBundles(null, null, null);
        LuaManager.LoadPluginEnv();

        LuaManager.LaunchPlugin("common");

        LuaManager.L.doString(simulatorInitData.text);
        LuaManager.L.doString(initLua.text);
    }
}
