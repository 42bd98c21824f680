/*
 * Draws a MeshFilter's shared mesh through a CanvasRenderer so it shows inside a UI canvas, in
 * edit mode as well as play mode. Every LateUpdate re-sends the mesh and one material, so a mesh
 * swap shows on the next frame.
 */
using UnityEngine;

namespace NorbeMex
{

    [ExecuteInEditMode]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(MeshFilter))]

    /// <summary>
    /// quick set mesh to canvas renderer
    /// </summary>
    public class UIMeshRenderer : MonoBehaviour
    {

        const string MainTexName = "_MainTex";

        CanvasRenderer _canvasRenderer;
        MeshFilter _meshFilter;


        [SerializeField]
        Material _material;

        [SerializeField]
        Vector2 _texOffset;

        public MeshFilter meshFilter
        {
            get
            {
                if (_meshFilter == null)
                {
                    _meshFilter = GetComponent<MeshFilter>();
                }

                return _meshFilter;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (_canvasRenderer == null)
                {
                    _canvasRenderer = GetComponent<CanvasRenderer>();
                }

                return _canvasRenderer;
            }
        }

        void Start()
        {
            // Reserves material slot 0, which LateUpdate fills.
            canvasRenderer.materialCount = 1;
        }

        void LateUpdate()
        {
            canvasRenderer.SetMesh(meshFilter.sharedMesh);

            // Falls back to the UI default material when none is assigned; in that case the offset
            // is not applied.
            Material material = _material == null ? UnityEngine.UI.Graphic.defaultGraphicMaterial : _material;

            if (_material != null)
            {
                // Writes the offset onto the assigned material itself, so every user of that
                // material sees it.
                _material.SetTextureOffset(MainTexName, _texOffset);
            }
            canvasRenderer.SetMaterial(material, 0);
        }

    }
}
