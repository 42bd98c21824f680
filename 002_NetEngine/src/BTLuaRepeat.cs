using UnityEngine;
using LitJson;
using SLua;

[SLua.CustomLuaClass]
public class BTLuaRepeat : BTRepeat
{
    public string funcName = string.Empty;
    LuaFunction _luaFunc;

    public BTLuaRepeat(string tag) : base(tag)
    {
        this.Init();
    }

    protected void Init()
    {
        this.onRepeatLoop = (BTRepeat repeat, object context) =>
        {
            // Looked up once in the context's _callback table and cached, as BTLuaAction does.
            if (null == _luaFunc && context is LuaTable)
            {
                var luat = context as LuaTable;
                var luaCallbacks = luat["_callback"] as LuaTable;
                if (luaCallbacks == null)
                {
                    // Without a _callback table nothing is called, and this error is logged again
                    // on every loop.
                    Debug.LogError("No _callback");
                    return;
                }
                // A name missing from _callback leaves _luaFunc null, so the lookup runs again on
                // the next loop. A function once found stays cached even if funcName changes
                // later.
                _luaFunc = luaCallbacks[funcName] as LuaFunction;
            }
            if (null != _luaFunc)
            {
                _luaFunc.call(repeat, context);
            }
        };
    }

    public override JsonData ToJsonData()
    {
        JsonData data = base.ToJsonData();
        data["funcName"] = this.funcName;
        return data;
    }

    public override void ParseFrom(JsonData data)
    {
        base.ParseFrom(data);
        this.funcName = data["funcName"].ToString();
    }
}
