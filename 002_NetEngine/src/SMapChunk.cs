/*
 * Represents one map chunk. Setup creates a child render node once, passes it the chunk's units,
 * places the chunk and fits a trigger collider over its parallelogram area, and Draw forwards to
 * that node. In play mode Start attaches a culling component aimed at the render node, so Setup
 * must run before Start.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class SMapChunk : MonoBehaviour
{
    private SMapChunkRenderer _renderNode;

    void Start()
    {
        if(Application.isPlaying)
        {
            var c = gameObject.AddComponent<CullWithCollider2D>();
            c.target = _renderNode.gameObject;
        }
    }

    public void Setup(SMapChunkData chunkData, Material material, List<string> pathIndexes)
    {
        if(_renderNode == null)
        {
            if (_renderNode == null)
            {
                var o_renderer = new GameObject("Renderer");
                _renderNode = o_renderer.AddComponent<SMapChunkRenderer>();
                _renderNode.transform.parent = transform;
            }
            _renderNode.transform.localPosition = Vector3.zero;
        }
        _renderNode.Setup(chunkData, material, pathIndexes);
        transform.localPosition = chunkData.chunkPosition;
        AddCollider(chunkData.chunkSize.x, chunkData.chunkSize.y);
    }

    void AddCollider(float chunkSizeX, float chunkSizeY)
    {
        var dirX = SMapChunkRenderer.dirX.normalized;
        var dirY = SMapChunkRenderer.dirY.normalized;

        var collider = GetComponent<PolygonCollider2D>();
        if(collider == null)
        {
            collider = gameObject.AddComponent<PolygonCollider2D>();
            collider.isTrigger = true;
        }
        collider.pathCount = 1;
        // The parallelogram follows the normalized iso axes. With chunkSizeX 10, the second corner
        // is 10 × (0.894, -0.447) = (8.94, -4.47).
        collider.SetPath(0, new Vector2[]
        {
        new Vector2(0, 0),
        chunkSizeX * dirX,
            chunkSizeX * dirX + chunkSizeY * dirY,
        chunkSizeY * dirY,
        });
    }

    public bool isDirty
    {
        get
        {
            // True until Setup has created the node and the node has built its drawer.
            return _renderNode == null || _renderNode.isDirty;
        }
    }

    public void Draw()
    {
        if(_renderNode == null)
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        _renderNode.Draw();
    }
}
