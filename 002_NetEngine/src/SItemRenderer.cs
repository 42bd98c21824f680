/*
 * Draws one sprite as a four-vertex quad. SetSprite chooses the atlas material for the sprite's
 * texture, builds the quad from the given bounds and maps its UVs to the sprite's region.
 * updateSprite only rewrites the UVs of whatever mesh the MeshFilter already holds.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class SItemRenderer : MonoBehaviour {
  private Mesh _mesh;
  public Sprite sprite;

  public Mesh rawMesh {
    get {
      if(_mesh == null) {
        _mesh = new Mesh();
        GetComponent<MeshFilter>().sharedMesh = _mesh;
      }
      return _mesh;
    }
  }

  public MeshRenderer renderer {
    get {
      return GetComponent<MeshRenderer>();
    }
  }

  public void OnEnable () {
    updateSprite ();
  }

  public void updateSprite() {

    if(sprite != null) {
      var texture = sprite.texture;
      var textureWidth = (float)texture.width;
      var textureHeight = (float)texture.height;
      var rawRect = sprite.rect;
      var newRect = new Rect();
      // Turns the pixel rect into 0..1 texture coordinates. A 32-pixel-wide rect at x 64 on a
      // 256-wide texture gives u from 0.25 to 0.375.
      newRect.x = rawRect.x / textureWidth;
      newRect.y = rawRect.y / textureHeight;
      newRect.width = rawRect.width / textureWidth;
      newRect.height = rawRect.height / textureHeight;

      // The corner order (bottom-left, bottom-right, top-left, top-right) matches the vertex order
      // SetSprite writes.
      var newUV = new Vector2[] { 
          new Vector2(newRect.xMin, newRect.yMin),
          new Vector2(newRect.xMax, newRect.yMin),
          new Vector2(newRect.xMin, newRect.yMax),
          new Vector2(newRect.xMax, newRect.yMax),
        };
        
      var mesh = GetComponent<MeshFilter>().sharedMesh;
      // Nothing is written until a mesh exists, for example when OnEnable runs before SetSprite.
      if(mesh != null) {
        mesh.uv = newUV;
      }
    }
  }

  public void SetSprite(Sprite s, Bounds bounds) {
    // Both checks return before any field changes, so a rejected call keeps the previous sprite
    // and mesh.
    if(s == null) {
      Debug.LogError("SetSprite nul:" + gameObject.name);
      return;
    }
    if(s.texture == null) {
      Debug.LogError("sprite texture is null");
      return;
    }
    sprite = s;
    renderer.sharedMaterial = SMapResources.GetAtlas(s.texture).material;
    var texture = s.texture;
    var textureWidth = (float)texture.width;
    var textureHeight = (float)texture.height;
    var rawRect = s.rect;
    var newRect = new Rect();
    newRect.x = rawRect.x / textureWidth;
    newRect.y = rawRect.y / textureHeight;
    newRect.width = rawRect.width / textureWidth;
    newRect.height = rawRect.height / textureHeight;

    var newUV = new Vector2[] { 
        new Vector2(newRect.xMin, newRect.yMin),
        new Vector2(newRect.xMax, newRect.yMin),
        new Vector2(newRect.xMin, newRect.yMax),
        new Vector2(newRect.xMax, newRect.yMax),
      };

    var min = bounds.min;
    var max = bounds.max;
    rawMesh.vertices = new[] {
        new Vector3(min.x, min.y, 0),
        new Vector3(max.x, min.y, 0),
        new Vector3(min.x, max.y, 0),
        new Vector3(max.x, max.y, 0),
      };

    // Triangles are set after the vertices so that indices 0 to 3 exist. 0-2-1 and 2-3-1 run
    // clockwise in the x-right, y-up plane, which is the front-facing order for a camera looking
    // along +z.
    rawMesh.triangles = new [] {
      0, 2, 1,
      2, 3, 1,
    };

    rawMesh.uv = newUV;
  }
}
