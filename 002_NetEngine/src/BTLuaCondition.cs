/*
 * Condition node whose check is done in Lua: funcName selects a function from the context table's
 * _callback table, which is cached and called with the node and context; funcName also round-trips
 * through JSON.
 */
using UnityEngine;
using SLua;
using LitJson;

[SLua.CustomLuaClass]
public class BTLuaCondition : BTCondition
{
    public string funcName;

    LuaFunction _luaFunc;

    public BTLuaCondition(string tag) :base(tag)
    {
        this.Init();
    }

    protected void Init()
    {
        this.onCheck = (self,context) =>
        {
            if (null == _luaFunc && context is LuaTable)
            {
                var luat = context as LuaTable;
                var luaCallbacks = luat["_callback"] as LuaTable;
                if (luaCallbacks == null)
                {
                    Debug.LogError("No _callback");
                    return;
                }
                _luaFunc = luaCallbacks[funcName] as LuaFunction;
            }
            // Nothing here calls Verify, so the node ends only when Verify is called, for example
            // by the Lua function through self.
            if (null != _luaFunc)
            {
                _luaFunc.call(self, context);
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
