/*
 * Keeps a static map from key codes to sets of handlers. In Update, a component kept across scene
 * loads runs every handler for each key pressed down that frame. The static constructor creates
 * that component the first time the class is touched, so a call to Reg is enough to start
 * dispatching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class InputEventManager : MonoBehaviour {
    static Dictionary<KeyCode, HashSet<Action>> _actionMap = new Dictionary<KeyCode, HashSet<Action>>();  

    static InputEventManager() {
        var go = new GameObject("InputEventManager");
        var comp = go.AddComponent<InputEventManager>();
        DontDestroyOnLoad(comp);
    }

    public static void Reg(KeyCode key, Action action) {
        if (!_actionMap.ContainsKey(key)) {
            _actionMap.Add(key, new HashSet<Action>());
        }
        var set = _actionMap[key];
        // The HashSet makes a second registration of the same delegate a no-op, and handlers for
        // one key run in no guaranteed order.
        set.Add(action);
    }

    public static void Unreg(KeyCode key, Action action) {
        if (!_actionMap.ContainsKey(key)) {
            return;
        }
        // Only the handler is removed; the key stays in the map with a possibly empty set.
        _actionMap[key].Remove(action);
    }

    /// <summary>
    /// A handler may call Reg or Unreg during this loop, since the keys and handlers are copied
    /// before they are enumerated.
    /// </summary>
    void Update() {
        var keys = new List<KeyCode>(_actionMap.Keys);
        foreach (var key in keys) {
            var actionSet = _actionMap[key];
            if (Input.GetKeyDown(key)) {
                foreach (var action in new List<Action>(actionSet)) {
                    action();
                }
            }
        }
    }
}
