// Stand-in for the Renderer members the map uses: world bounds (from the mesh filter's mesh or the
// sprite), per-renderer property blocks (kept as a copy), SpriteRenderer.sprite, and culling: once
// a frame, after LateUpdate, each renderer is made visible or invisible by whether its bounds meet
// the main camera's view (which sends OnBecameVisible/OnBecameInvisible on a change). With no main
// camera, visibility is left to SetVisible.
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer
    {
        MaterialPropertyBlock _block;

        static Renderer() { PlayerLoop.onLateFrame += Cull; }

        /// <summary>The world box around what the renderer draws.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (this is SpriteRenderer sr && sr.sprite != null) local = sr.sprite.bounds;
                else if (this is MeshRenderer && GetComponent<MeshFilter>()?.sharedMesh != null) local = GetComponent<MeshFilter>().sharedMesh.bounds;
                else return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = local.min, max = local.max;
                var world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return world;
            }
        }

        /// <summary>Keeps a copy of <paramref name="properties"/>; null removes the block.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { _block = null; return; }
            _block = new MaterialPropertyBlock();
            properties.CopyTo(_block);
        }

        /// <summary>Copies the renderer's block into <paramref name="dest"/> (empty when none was set).</summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (_block == null) dest.Clear();
            else _block.CopyTo(dest);
        }

        public bool HasPropertyBlock() { return _block != null; }

        static void Cull()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Rect view = cam.viewRect;
            foreach (Renderer r in Object.FindAll(typeof(Renderer)).Cast<Renderer>().ToArray())
            {
                if (r.destroyed) continue;
                bool seen = false;
                if (r.enabled && r.gameObject.activeInHierarchy && (cam.cullingMask & (1 << r.gameObject.layer)) != 0)
                {
                    Bounds b = r.bounds;
                    seen = b.max.x >= view.xMin && b.min.x <= view.xMax && b.max.y >= view.yMin && b.min.y <= view.yMax;
                }
                r.SetVisible(seen);
            }
        }
    }

    public partial class SpriteRenderer
    {
        public Sprite sprite { get; set; }
    }
}
