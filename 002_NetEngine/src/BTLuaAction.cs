/*
 * Action node that forwards its work to a Lua function: the context table's _callback table is
 * searched by funcName, and the found function is called with the action and context. funcName is
 * saved and restored with the node's JSON.
 */
using UnityEngine;
using LitJson;
using SLua;

[SLua.CustomLuaClass]
public class BTLuaAction : BTAction
{
    public string funcName = string.Empty;
    LuaFunction _luaFunc;

    public BTLuaAction(string tag) : base(tag)
    {
        this.Init();
    }

    protected void Init()
    {
        this.onAction = (BTAction action, object context) =>
        {
            // The found function is cached; a non-table context or a missing entry leaves it null,
            // so the lookup is retried on the next call.
            if(null == _luaFunc && context is LuaTable)
            {
                var luat = context as LuaTable;
                var luaCallbacks = luat["_callback"] as LuaTable;
                if(luaCallbacks == null)
                {
                    Debug.LogError("No _callback");
                    return;
                }
                _luaFunc = luaCallbacks[funcName] as LuaFunction;
            }
            if(null != _luaFunc)
            {
                _luaFunc.call(action, context);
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
