/*
 * Polls internet reachability once a second on a coroutine started in OnEnable and calls
 * onNetworkChanged whenever the value differs from the last one seen. Because _current starts
 * null, the first poll always reports. OnDestroy drops the callback.
 */
using System.Collections;
using SLua;
using UnityEngine;
using UnityEngine.Events;

[CustomLuaClass]
public class NetworkReachableDetect : MonoBehaviour
{
    public UnityAction<NetworkReachability> onNetworkChanged { get; set; }
    WaitForSeconds waitForSeconds = new WaitForSeconds(1.0f);
    NetworkReachability? _current;

    void OnEnable() {
        StartCoroutine(Check());
    }

    IEnumerator Check() {
        for (;;) {
            var reachablity = Application.internetReachability;
            if (reachablity != _current) {
                _current = reachablity;
                if (onNetworkChanged != null) {
                    onNetworkChanged(_current.Value);
                }
            }
            yield return waitForSeconds;
        }
    }

    void OnDestroy() {
        onNetworkChanged = null;
    }
}
