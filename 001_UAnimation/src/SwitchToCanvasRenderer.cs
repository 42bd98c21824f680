/*
 * Feeds a MeshFilter's mesh and a MeshRenderer's materials into a CanvasRenderer every LateUpdate,
 * so a mesh is drawn through the UI canvas. Start adds the CanvasRenderer if it is missing and
 * moves the object to the IgnoreRender layer when that layer exists; OnDestroy puts the layer back
 * and removes the CanvasRenderer. Materials are copied only when the CanvasRenderer has none or
 * after SetMaterialsDirty, and each one first passes through the registered modifier chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchToCanvasRenderer : MonoBehaviour
{
    /// <summary>
    /// Takes a material and returns the one to use instead; each chained modifier gets the previous
    /// modifier's result.
    /// </summary>
    public delegate Material MaterialModifier(Material baseMaterial);

    private CanvasRenderer canvasRenderer;
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    /// <summary>
    /// Layer held before Start, restored in OnDestroy.
    /// </summary>
    int _oldLayer;

    // can be adding at run-time to inject custom shaders
    List<MaterialModifier> _materialModifiers;

    /// <summary>
    /// Makes the next SyncMaterials rebuild every slot even when the count is unchanged; call
    /// SetMaterialsDirty after registering or removing a modifier, because neither call sets this
    /// flag.
    /// </summary>
    bool _materialsDirty = false;

    public void SetMaterialsDirty()
    {
        _materialsDirty = true;
    }

    public void RegisterMaterialModifier(MaterialModifier modifier)
    {
        if (_materialModifiers == null)
        {
            _materialModifiers = new List<MaterialModifier>();
        }
        _materialModifiers.Add(modifier);
    }

    /// <summary>
    /// Throws only when no modifier was ever registered; removing an unknown modifier from an
    /// existing list does nothing.
    /// </summary>
    public void UnregisterMaterialModifier(MaterialModifier modifier)
    {
        if(_materialModifiers == null)
        {
            throw new System.Exception("Modifer has not been registered");
        }
        _materialModifiers.Remove(modifier);
    }

    // Use this for initialization
    void Start()
    {
        canvasRenderer = GetComponent<CanvasRenderer>();
        if (canvasRenderer == null)
        {
            canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
        }
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();

        // avoid rendering us
        _oldLayer = gameObject.layer;
        var ignoredLayer = LayerMask.NameToLayer("IgnoreRender");
        if (ignoredLayer >= 0)
        {
            gameObject.layer = ignoredLayer;
        }

        // ensure mesh wont have submeshes more than 8, GL Render don't supports that
        if(meshFilter.sharedMesh != null && meshFilter.sharedMesh.subMeshCount > 8)
        {
            Debug.LogErrorFormat(gameObject, "submesh count more than 8:" + gameObject.name);
        }
    }

    void OnDestroy()
    {
        gameObject.layer = _oldLayer;
        // Removes the CanvasRenderer even when it was already on the object before Start.
        if (canvasRenderer != null) { Destroy(canvasRenderer); }
    }

    void OnEnable()
    {

    }

    Material ProcessMaterial(Material mat)
    {
        if(_materialModifiers == null)
        {
            return mat;
        }
        for(var i=0; i< _materialModifiers.Count; ++i)
        {
            mat = _materialModifiers[i].Invoke(mat);
        }
        return mat;
    }
    void SyncMaterials()
    {
        if (meshRenderer == null)
		{
			meshRenderer = GetComponent<MeshRenderer> ();
		}
        // sync means: if sharedMaterials doesn't changed, ignore; else resync the
        // material whole array. NOTE: no consideration of removing material object
        // or GO is moved to another parent with Canvas, I AM LAZY
        if (canvasRenderer.materialCount == 0 || _materialsDirty)
        {
            var rmaterials = meshRenderer.sharedMaterials;
            if ((canvasRenderer.materialCount != rmaterials.Length)  || _materialsDirty)
            {
                canvasRenderer.materialCount = rmaterials.Length;
                var i = 0;
                foreach (var r in rmaterials)
                {
                    var mat = ProcessMaterial(r);
                    canvasRenderer.SetMaterial(mat, i++);
                }
                _materialsDirty = false;
            }
        }
    }
    // Update is called once per frame
    void LateUpdate()
    {
        SyncMaterials();
        canvasRenderer.SetMesh(meshFilter.sharedMesh);
    }

    /// <summary>
    /// Clears what the CanvasRenderer draws while disabled; LateUpdate sets the mesh again once the
    /// object is enabled.
    /// </summary>
    void OnDisable()
    {
        if (GetComponent<CanvasRenderer>() == null)
            return;
        GetComponent<CanvasRenderer>().Clear();
    }

    [ContextMenu("DebugPrint")]
    void DebugPrint()
    {
        CanvasRenderer cr = GetComponent<CanvasRenderer>();
        for (int i = 0; i < cr.materialCount; ++i)
        {
            Debug.Log(cr.GetMaterial(i).shader.name);
        }
    }
    public static void Make(GameObject root)
    {
        // The true argument includes inactive children; objects that already have the component
        // are skipped.
        var rs = root.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var r in rs)
        {
            if (r.GetComponent<SwitchToCanvasRenderer>() == null)
            {
                r.gameObject.AddComponent<SwitchToCanvasRenderer>();
            }
        }
    }
}
