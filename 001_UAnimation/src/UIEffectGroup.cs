/*
 * Holds shared grey and glow flags for the UIEffect components on its object and its descendants.
 * Changing a flag, or enabling or disabling the group, calls SetDirty on each of them so they
 * rebuild from the group's values.
 */
using UnityEngine;

/// <summary>
/// 特效组
/// 
/// </summary>
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class UIEffectGroup : MonoBehaviour {

    [SerializeField]
    private bool _enableGrey = false;

    [SerializeField]
    private bool _enableGlow = false;
    public bool enableGrey
    {
        get { return _enableGrey; }
        set {
            if (_enableGrey == value)
                return;
            _enableGrey = value;

            SetAllEffectDirty();
        }
    }
    public bool enableGlow
    {
        get { return _enableGlow; }
        set {
            if (_enableGlow == value)
                return;
            _enableGlow = value;

            SetAllEffectDirty();
        }
    }

    private void SetAllEffectDirty()
    {
        var effects = GetComponents<UIEffect>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].SetDirty();
        }
        // GetComponentsInChildren also returns this object's effects, so those receive SetDirty
        // twice. Effects on inactive children are skipped.
        effects = GetComponentsInChildren<UIEffect>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].SetDirty();
        }
    }

    void OnEnable()
    {
        SetAllEffectDirty();
    }

    void OnDisable()
    {
        SetAllEffectDirty();
    }
}
