/*
 * While enabled, swaps the renderer's materials for clones that use the Spine glow shader with
 * "_Glow" set. It reapplies them in every LateUpdate and restores the saved originals on disable.
 * The clones are built once, on first use, and cached in _mats. The glow setter pushes its new
 * value into those cached clones.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineGlow : MonoBehaviour {

    [SerializeField] private float _glow = 2;
    private Material[] _mats;
    private Material[] _originalMaterials;


    public SkeletonAnimation skeleton
    {
        get { return GetComponent<SkeletonAnimation>(); }
    }

    public Renderer renderer
    {
        get { return GetComponent<Renderer>(); }
    }

    public float glow
    {
        get
        {
            return _glow;
        }
        set
        {
            _glow = value;
            // Before the clones exist only the field changes; the value is applied when they are
            // built.
            if (_mats != null)
            {
                foreach (var m in _mats)
                {
                    m.SetFloat("_Glow", _glow);
                }
            }
        }
    }

    Material[] glowMaterials
    {
        get
        {
            // Clones whatever sharedMaterials the renderer holds at first access; from OnEnable
            // these are the originals.
            if (_mats == null)
            {
                List<Material> newMaterials = new List<Material>();
                foreach (var m in renderer.sharedMaterials)
                {
                    Material clonedMaterial = new Material(m);
                    clonedMaterial.shader = Shader.Find("Spine/Skeleton-Glow");
                    clonedMaterial.SetFloat("_Glow", _glow);
                    newMaterials.Add(clonedMaterial);
                }
                _mats = newMaterials.ToArray();
            }
            return _mats;
        }
    }

    void LateUpdate()
    {
        // Reassigned every frame so the glow clones stay on the renderer even if its materials are
        // changed elsewhere.
        renderer.sharedMaterials = glowMaterials;
    }
    void OnEnable()
    {
        // The originals are saved before the swap so OnDisable can put them back.
        _originalMaterials = renderer.sharedMaterials;
        renderer.sharedMaterials = glowMaterials;
    }
    void OnDisable()
    {
        renderer.sharedMaterials = _originalMaterials;
        _originalMaterials = null;
    }
}
