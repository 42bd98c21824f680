/*
 * Shakes a transform around its resting local position for a set time and then turns itself off.
 * Enabling the component records the resting position. While shakeDuration is above zero, each
 * frame adds a random offset.
 */
using System;
using UnityEngine;

[SLua.CustomLuaClass]
public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    public float shakeDuration;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        // Enabling captures the rest position, so setting shakeDuration and then enabling the
        // component starts a new shake from wherever the camera now sits.
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;

            // With shakeDuration 0.5 and decreaseFactor 1 at 60 fps, the shake lasts about 30
            // frames. A higher factor shortens it.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
            // The position is restored before the component disables itself, so no leftover offset
            // remains.
            this.enabled = false;
        }
    }
}
