/*
 * Scales a UI background once, at start, so it covers the canvas area that the parent CanvasScaler
 * produces for the current screen. It rebuilds that canvas size by blending the reference and
 * screen aspect ratios by matchWidthOrHeight. It then scales the background uniformly by the side
 * that leaves no gap.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundScaler : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        var canvas = GetComponentInParent<CanvasScaler>();
        var referenceResolution = canvas.referenceResolution;
        var referenceRadio = referenceResolution.x / referenceResolution.y;
        var screenRadio = Screen.width * 1.0f / Screen.height;
        // With match 0, width stays at the reference width and height follows the screen. For
        // example, a reference of 1920x1080 on a 4:3 screen gives 1920x1440. With match 1, height
        // stays at the reference height.
        var canvasSize = new Vector2(referenceResolution.y * Mathf.Lerp(referenceRadio, screenRadio, canvas.matchWidthOrHeight),
             referenceResolution.x / Mathf.Lerp(screenRadio, referenceRadio, canvas.matchWidthOrHeight)
            );
        var canvasRadio = canvasSize.x / canvasSize.y;
        var trans = transform as RectTransform;
        var rect = trans.rect;
        if (rect.height == 0)
        {
            Debug.LogWarning("Background height can not be 0", gameObject);
            return;
        }
        if (rect.width / rect.height > 10)
        {
            Debug.LogWarning("Background aspect is too big!", gameObject);
            return;
        }
        // A canvas narrower than the background scales it by height. A wider canvas scales it by
        // width. Equal ratios leave the scale unchanged.
        if (canvasRadio < rect.width / rect.height)
        {
            transform.localScale = Vector3.one * canvasSize.y / rect.height;
        }
        else if (canvasRadio > rect.width / rect.height)
        {
            transform.localScale = Vector3.one * canvasSize.x / rect.width;
        }
    }
}
