/*
 * Draws a sprite by copying its vertices, UVs and triangles into a mesh owned by this renderer.
 * The texture is passed through a MaterialPropertyBlock, so the material asset is not changed.
 * Assigning sprite rebuilds at once. A sprite set in the inspector is built the first time the
 * object becomes visible.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class SMapItemRenderer : MonoBehaviour {

	[SerializeField] private Sprite _sprite;

    /// <summary>
    /// Starts true so the first visibility builds the serialized sprite. The sprite setter does not
    /// clear it, so that first visibility rebuilds once more.
    /// </summary>
    private bool _isDirty = true;

	private MaterialPropertyBlock _matBlock;

	private Mesh _ownMesh;

    private MaterialPropertyBlock matBlock {
		get {
			if (_matBlock == null) {
				_matBlock = new MaterialPropertyBlock();
			}

			return _matBlock;
		}
	}

    /// <summary>
    /// The mesh this renderer made for itself, put on its filter, so a mesh the filter shares with
    /// another object is never written.
    /// </summary>
    private Mesh sharedMesh {
        get {
            if (_ownMesh == null) {
                _ownMesh = new Mesh();
            }
            GetComponent<MeshFilter>().sharedMesh = _ownMesh;
            return _ownMesh;
        } 
    }

	public Sprite sprite {
		get {
			return _sprite;
		} set {
			_sprite = value;
			UpdateMesh();
			// UpdateTexture reads sprite.texture, so a null sprite only empties the mesh and keeps
			// the last texture in the block.
			if (_sprite != null) {
				UpdateTexture();
			}
		} 
	}

    void UpdateMesh () {

        var mesh = sharedMesh;

        if (_sprite == null) {
            mesh.Clear();

        } else {

            mesh.Clear();

            // Sprite vertices are 2D and are placed at z = 0. Triangle indices are widened from
            // ushort to int.
            mesh.vertices = _sprite.vertices.Select(arg => new Vector3(arg.x, arg.y, 0)).ToArray();

            mesh.uv = _sprite.uv;

            mesh.triangles = _sprite.triangles.Select(arg => (int)arg).ToArray();
        }
	}

	void UpdateTexture () {
		matBlock.SetTexture("_MainTex", sprite.texture);
		GetComponent<MeshRenderer>().SetPropertyBlock(matBlock);
	}

	void OnBecameVisible () {
		if (_isDirty) {
			UpdateMesh();
			UpdateTexture();
			_isDirty = false;
		}
	}
}
