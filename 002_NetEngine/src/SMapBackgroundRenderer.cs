/*
 * Tints a map background through its MeshRenderer's shared material, first adding the renderer and
 * a Sprites/Default material if either is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SMapBackgroundRenderer : MonoBehaviour
{
    MeshRenderer _meshRenderer;

    void Start()
    {
        EnsureMeshRenderer();
    }

    MeshRenderer EnsureMeshRenderer()
    {
        if (_meshRenderer == null)
        {
            var r = gameObject.GetComponent<MeshRenderer>();
            if (r == null)
            {
                r = gameObject.AddComponent<MeshRenderer>();
            }
            if (r.sharedMaterial == null)
            {
                r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            }
            _meshRenderer = r;
        }
        return _meshRenderer;
    }

    public Color backgroundColor
    {
        set
        {
            // This changes the shared material, so every renderer using that material shows the
            // new color.
            EnsureMeshRenderer().sharedMaterial.color = value;
        }
    }
}
