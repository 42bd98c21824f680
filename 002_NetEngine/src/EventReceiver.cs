/*
 * Kept across scene loads, this object invokes the static onKeyback callback, if one is set, in
 * each frame where the Escape key is released.
 */
using UnityEngine;
using NorbeMex;
using SLua;
using System;

[CustomLuaClass]
public class EventReceiver : MonoBehaviour {

    public static Action onKeyback;

	void Awake () {
        DontDestroyOnLoad(gameObject);
	}
	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (onKeyback != null) {
                onKeyback();
            }
        }
    }
}
