/*
 * Calls onMove or onRotate from Update when the local position or rotation differs from the value
 * at the end of the previous frame. Because _dirty starts true, both fire on the first Update.
 * OnDestroy clears both callbacks.
 */
using System;
using SLua;
using UnityEngine;

[CustomLuaClass]
public class TransformDetecter : MonoBehaviour {

    public Action onMove;
    public Action onRotate;

    Vector3 _lastPosition;
    Quaternion _lastRotation;
    bool _dirty = true;

    void Start() {
        _lastPosition = transform.localPosition;
        _lastRotation = transform.localRotation;
        _dirty = true;
    }

    void Update() {
        if (_dirty || _lastPosition != transform.localPosition) {
            if (onMove != null) {
                onMove();
            }
        }
        if (_dirty || _lastRotation != transform.localRotation) {
            if (onRotate != null) {
                onRotate();
            }
        }
        // The snapshot is taken after the callbacks run, so a change a callback makes to the
        // transform is not reported next frame.
        _lastPosition = transform.localPosition;
        _lastRotation = transform.localRotation;
        _dirty = false;
    }

    void OnDestroy() {
        onMove = null;
        onRotate = null;
    }

}
