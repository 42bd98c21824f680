/*
 * Forwards Unity's rect-transform size-change and canvas-group-change notifications to two
 * optional Action callbacks, and clears both when the component is destroyed.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class UIBehaviourEventHandler : UIBehaviour
{   
    public Action onRectTransformChanged;
    public Action onCanvasGroupChanged;

    protected override void OnRectTransformDimensionsChange()
    {
        if (onRectTransformChanged != null) {
            onRectTransformChanged();
        }
    }

    protected override void OnCanvasGroupChanged()
    {
        if (onCanvasGroupChanged != null) {
            onCanvasGroupChanged();
        }
    }

    protected override void OnDestroy()
    {
        onRectTransformChanged = null;
        onCanvasGroupChanged = null;
    }
}
