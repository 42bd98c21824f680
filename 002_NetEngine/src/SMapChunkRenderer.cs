/*
 * Turns a chunk's render units into instance data, each with a loaded sprite and a transform
 * matrix, and hands them to an instance drawer that Draw calls later. dirX and dirY are the map's
 * isometric axes, which layer and chunk layout also use.
 */
using System.Collections.Generic;
using UnityEngine;

public class SMapChunkRenderer : MonoBehaviour {
  public static Vector2 dirY = new Vector2(3f, 1.5f);
  public static Vector2 dirX = new Vector2(3f, -1.5f);

  static Vector2 tileTexSize = new Vector2(144, 96);
  public static Vector2 tileQuadSize = tileTexSize / SMapGlobalConfig.PixelPerMeter;

  IDrawer _drawer;

  const string NameLoadSprite = "LoadSprite";
  const string NameBuildInstance = "BuildInstances";
  const string NameSetupDrawer = "SetupDrawer";

  public void Setup(SMapChunkData chunkData, Material material, List<string> pathIndexes) {
    var instances = new List<GPUInstanceDrawer.InstanceMeta>();
    foreach (var unit in chunkData.units) {
      var instance = new GPUInstanceDrawer.InstanceMeta();
      var spriteID = unit.spriteID;
      // An empty spriteID falls back to pathIndexes when spriteIndex is in range; otherwise the
      // empty ID is passed to LoadSprite as is.
      if(string.IsNullOrEmpty(spriteID) && unit.spriteIndex >= 0 && unit.spriteIndex < pathIndexes.Count)
      {
        spriteID = pathIndexes[unit.spriteIndex];
      }
      instance.sprite = SMapResources.LoadSprite(spriteID);
      // A missing sprite is only logged, and the instance is still added.
      if(instance.sprite == null) {
        Debug.LogWarning("Sprite is null,path = " + spriteID);
      }
      instance.matrix = Matrix4x4.TRS(
          new Vector3(unit.position.x, unit.position.y, unit.depth),
          Quaternion.identity,
          unit.size);
      instances.Add(instance);
    }
    _drawer = new CrossInstanceDrawer(Vector2.one, material, instances);
  }


  public bool isDirty {
    get { return _drawer == null; }
  }

  public void Draw() {
    if (gameObject.activeInHierarchy && _drawer != null)
      _drawer.Draw();
  }
}
