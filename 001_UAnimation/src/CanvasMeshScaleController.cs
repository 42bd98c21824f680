/*
 * Scales this RectTransform by its own rect size divided by the parent CanvasScaler's reference
 * resolution, and runs in the editor as well as in play mode; it recalculates when the inspector
 * validates a change, and in the Update that follows a size change.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class CanvasMeshScaleController : MonoBehaviour
{

    public Vector2 standardScale = Vector2.one;

    [SerializeField]
    private bool _preserveAspect;
    #region MonoBehaviour

    private CanvasScaler _canvasScaler;

    public CanvasScaler canvasScaler
    {
        get
        {
            if (_canvasScaler == null)
            {
                _canvasScaler = GetComponentInParent<CanvasScaler>();
            }
            return _canvasScaler;
        }
    }
    #endregion

    private void Start()
    {
        dirty = true;

    }

    /// <summary>
    /// Set in Start and on each rect size change; Update clears it and recalculates once, so
    /// several changes in one frame cost a single recalculation.
    /// </summary>
    private bool dirty;
    private void OnRectTransformDimensionsChange()
    {
        dirty = true;
    }

    private void RecalculateScale()
    {
        var scaler = canvasScaler;
        if (scaler == null)
        {
            return;
        }
        var referenceResolution = scaler.referenceResolution;
        var rt = transform as RectTransform;
        var screenSize = rt.rect.size;
        var spectRado = referenceResolution.x / referenceResolution.y;
        // Example: a 960x540 rect against a 1920x1080 reference gives 0.5 by 0.5, multiplied per
        // axis by standardScale; with _preserveAspect the y factor copies x.
        var xScale = screenSize.x / referenceResolution.x;
        var yScale = screenSize.y / referenceResolution.y;
        if (_preserveAspect)
        {
            yScale = xScale;
        }
        transform.localScale = Vector2.Scale(standardScale,new Vector2(xScale, yScale));
    }
    private void OnValidate()
    {
        RecalculateScale();
    }

	void Update () {
        if(dirty)
        {
            dirty = false;
            RecalculateScale();
        }
	}
}
