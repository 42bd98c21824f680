/*
 * Polls the device battery level and status on a coroutine started in OnEnable and calls onUpdate
 * whenever either value differs from the previous poll. Polls are sixty seconds apart unless
 * intervalSeconds replaces the wait.
 */
using System.Collections;
using SLua;
using UnityEngine;
using UnityEngine.Events;

[CustomLuaClass]
public class BatteryDetect : MonoBehaviour {
    public UnityAction<float, BatteryStatus> onUpdate { get; set; }

    /// <summary>
    /// Both remembered values start unset (null and -1), so the first poll always counts as a
    /// change and onUpdate fires once at start if it is set.
    /// </summary>
    BatteryStatus? _state = null;
    WaitForSeconds _wait = new WaitForSeconds(60);
    float _level = -1f;

    public float intervalSeconds {
        set {
            // Only later polls use the new interval, because the running coroutine reads _wait at
            // each yield.
            _wait = new WaitForSeconds(value);
        }
    }

    void OnEnable() { 
        StartCoroutine(_CheckCoroutine());
    }

    IEnumerator _CheckCoroutine() {
        for (;;) {
            var level = SystemInfo.batteryLevel;
            var state = SystemInfo.batteryStatus;
            if (_level != level || _state != state) {
                if (onUpdate != null) {
                    onUpdate(level, state);
                }
            }
            _level = level;
            _state = state;
            yield return _wait;
        }
    }
}
