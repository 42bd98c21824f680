namespace LuaFramework.LitJson
{
    /// <summary>
    /// LitJson's JsonMapper under the namespace the Lua framework code imports.
    /// </summary>
    public class JsonMapper
    {
        public static T ToObject<T>(string json)
        {
            return global::LitJson.JsonMapper.ToObject<T>(json);
        }
    }
}
