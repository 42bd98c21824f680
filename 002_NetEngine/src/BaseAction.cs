using UnityEngine;

/// <summary>
/// A step placed on a scene object and started by whoever holds it, e.g. the scene-loader action
/// BattleLocalSimulatorLoader plays once Lua is ready.
/// </summary>
public abstract class BaseAction : MonoBehaviour
{
    public abstract void Play(object param);
}
