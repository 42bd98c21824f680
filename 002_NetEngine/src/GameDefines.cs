/// <summary>
/// Declares enums for the resource loading and Lua run modes, plus a drawing interface and an init
/// interface.
/// </summary>
public enum GameResLoadMode
{
    Direct = 0,
    LocalSimulation = 1,
    Release = 2,
}

public enum LuaRunMode
{
    Editor = 0,
    AssetBundle = 1,
}

public interface IDrawer
{
    void Draw();
}

public interface IGCM
{
    void Init(string projectId);
    void SetLoggingEnabled(bool enabled);
}
