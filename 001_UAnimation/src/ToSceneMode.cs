/// <summary>
/// How SceneJumpManager.JumpTo treats the scene it leaves. The numbers are the ones
/// Lua_ToSceneMode registers for Lua.
/// </summary>
public enum ToSceneMode
{
    /// <summary>Jumps like Single; the scene left stays on the back stack.</summary>
    Additive = 0,
    /// <summary>Swaps the current scene without leaving a way back to it.</summary>
    Replace = 1,
    /// <summary>Disables the listed scenes and pushes the scene left onto the back stack.</summary>
    Single = 2,
}
