/*
 * Test harness that, when startFromBeginning is set, boots the Lua environment from assets, runs
 * the simulator init script, overrides chosen Lua chunks, then plays the scene loader action.
 * Setting test in the inspector runs testContent once on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SLua;
using UnityEngine;

public class BattleLocalSimulatorLoader : MonoBehaviour
{
    public BaseAction scenLoaderAction;
    [System.Serializable]
    public class ReplaceLuaAsset
    {
        public TextAsset luaAsset;
        public string path;
    }
    public ReplaceLuaAsset[] replaceLuaAssets;
    public TextAsset simulatorInitData;
    public bool startFromBeginning = false;
    public bool test = false;
    public string testContent;

	IEnumerator Start () {
        if (startFromBeginning)
        {
            UIAssemblyCache.loadMode = UIAssemblyCache.LoadMode.FromAsset;
            // Each step is yielded so the Lua state is set up and bundles are loaded before plugin
            // and script code runs against it.
            yield return LuaManager.Setup(null);
            var bundleManager = LuaManager.bundleManager;
            yield return LuaManager.LoadBundles(null, null, null);
            LuaManager.LoadPluginEnv();
            loadSimulationInitData();
            for (int i = 0; i < replaceLuaAssets.Length; i++)
            {
                ReplaceLuaAsset replace = replaceLuaAssets[i];
                DoReplaceLua(replace.luaAsset.text,replace.path);
            }
            scenLoaderAction.Play(null);
        }
	}

    void Update()
    {
        if (test)
        {
            LuaManager.L.doString(testContent);
            // Clearing the flag keeps the string from running every frame.
            test = false;
        }
    }

    static void DoReplaceLua(string content, string path)
    {
        byte[] b = Encoding.Default.GetBytes(content);
        object isSuccess;
        var reuslt = LuaManager.L.doBuffer(b, path, out isSuccess);
        Debug.Log("isSuccess path:"+ path + "|" + reuslt);
        // If the chunk defines a global main, it is called straight after loading.
        LuaFunction main = (LuaFunction)LuaManager.L["main"];
        if (main != null)
        {
            main.call();
        }
    }
    void loadSimulationInitData()
    {
        string content = simulatorInitData.text;
        LuaManager.L.doString(content);
    }

}
