/*
 * Keeps a target Transform on a component exposed to Lua, and each frame Update checks whether a
 * target is set.
 */
using UnityEngine;

[SLua.CustomLuaClass]
public class BattleCharacterUI : MonoBehaviour {
    private Transform _targetObject;
    public Transform targetObject
    {
        get { return _targetObject; }
        set {
            _targetObject = value;
        }
    }

    void Update () {
        if (_targetObject == null)
            return;
    }
}
