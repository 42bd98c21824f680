/*
 * While enabled, replaces the renderer's materials with clones that use the Spine grey shader,
 * with "_Grey" set to 1. The clones are reapplied each LateUpdate and the originals are restored
 * on disable. The clones are built once, from the renderer's materials at first use, and cached in
 * _mats.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineGrey : MonoBehaviour {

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

    Material[] greyMaterials
    {
        get
        {
            // Built only once; later changes to the renderer's original materials are not
            // reflected in the cached clones.
            if (_mats == null)
            {
                List<Material> newMaterials = new List<Material>();
                foreach (var m in renderer.sharedMaterials)
                {
                    Material clonedMaterial = new Material(m);
                    clonedMaterial.shader = Shader.Find("Spine/Skeleton-Grey");
                    clonedMaterial.SetFloat("_Grey", 1);
                    newMaterials.Add(clonedMaterial);
                }
                _mats = newMaterials.ToArray();
            }
            return _mats;
        }
    }

    void LateUpdate()
    {
        renderer.sharedMaterials = greyMaterials;
    }

    void OnEnable()
    {
        // Saved before the swap so OnDisable can restore exactly what was there.
        _originalMaterials = renderer.sharedMaterials;
        renderer.sharedMaterials = greyMaterials;
    }

    void OnDisable()
    {
        renderer.sharedMaterials = _originalMaterials;
        _originalMaterials = null;
    }
}
