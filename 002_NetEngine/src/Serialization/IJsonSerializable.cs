using LitJson;

namespace Serialization
{
    /// <summary>
    /// An object that writes itself to LitJson's JsonData and reads itself back from it.
    /// </summary>
    public interface IJsonSerializable
    {
        JsonData ToJsonData();
        void Parse(JsonData data);
    }
}
