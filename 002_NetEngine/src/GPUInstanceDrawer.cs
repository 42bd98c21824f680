/*
 * Draws many sprite quads through Graphics.DrawMeshInstanced, using one shared quad mesh. The
 * constructor groups instances into GPUInstanceBatch objects, starting a new batch when the
 * texture changes or a batch gets too large. Flush writes each batch's per-instance UV rectangles
 * into its property block. Draw submits one instanced call per batch and must be repeated every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 使用GPU Instancing实现批量绘制
/// </summary>
public class GPUInstanceDrawer : IDrawer
{
    /// <summary>
    /// Input record for one quad: the sprite to show and the world matrix to place it with.
    /// </summary>
    public class InstanceMeta
    {
        public Sprite sprite;
        public Matrix4x4 matrix;
    }

    /// <summary>
    /// One texture's instances. The matrixs list goes straight to the instanced draw, and uvOffset
    /// is sent to the shader by Flush.
    /// </summary>
    public class GPUInstanceBatch
    {
        public Material material;
        public Mesh mesh;
        public MaterialPropertyBlock materialBlock = new MaterialPropertyBlock();
        public List<Matrix4x4> matrixs = new List<Matrix4x4>();
        public List<Vector4> uvOffset = new List<Vector4>();

        public void Draw()
        {
            if (material == null)
            {
                Debug.LogWarning("Material Missing");
            }
            // The List<Matrix4x4> overload draws one copy of the mesh per matrix, for this frame
            // only.
            Graphics.DrawMeshInstanced(mesh, 0, material, matrixs, materialBlock);
        }

        public void Flush()
        {
            // The UV rectangles are set as the vector array unity_SpriteUVArray, in the same order
            // as matrixs.
            materialBlock.SetVectorArray("unity_SpriteUVArray",uvOffset);
        }
    }
    
    Mesh _mesh;

    List<GPUInstanceBatch> _batches = new List<GPUInstanceBatch>();

    public GPUInstanceDrawer(Vector2 quadSize, Material material, List<InstanceMeta> instances)
    {
        Initlize(quadSize, material, instances);
    }

    public GPUInstanceDrawer(Material material, List<InstanceMeta> instances)
    {
        Initlize(Vector2.one, material, instances);
    }

    GPUInstanceBatch currentBatch
    {
        get
        {
            if(_batches.Count == 0)
            {
                return null;
            }

            return _batches[_batches.Count - 1];
        }
    }

    void Initlize(Vector2 quadSize, Material material,List<InstanceMeta> instances)
    {
        // A single quad mesh is built once and shared by every batch.
        _mesh = CreateQuadMesh(quadSize);

        List<Matrix4x4> instanceMatrixs = new List<Matrix4x4>();
        List<Vector4> instanceUvOffset = new List<Vector4>();

        Texture2D lastTexture = null;
        for (int i = 0; i < instances.Count; i++)
        {
            var sprite = instances[i].sprite;

            if (sprite == null)
            {
                continue;
            }
            
            var uvOffset = sprite.uv[2];

            bool creteNewBatch = false;
            if(_batches.Count == 0)
            {
                creteNewBatch = true;
            }
            else if (currentBatch.materialBlock.GetTexture("_MainTex") != sprite.texture)
            {
                // The current batch's texture is read back from its property block instead of
                // being stored separately.
                creteNewBatch = true;
            }
            else if(currentBatch.matrixs.Count > 1020)
            {
                // The check runs before the add, so a batch grows to 1021 instances before the
                // next one starts. This stays under the 1023 instances that one DrawMeshInstanced
                // call accepts.
                creteNewBatch = true;
            }

            if (creteNewBatch)
            {
                if(currentBatch != null)
                {
                    currentBatch.Flush();
                }
                var batch = new GPUInstanceBatch();
                batch.mesh = _mesh;
                batch.material = material;
                // A fresh block per batch keeps each batch's texture and UV array separate.
                batch.materialBlock = new MaterialPropertyBlock();
                batch.materialBlock.SetTexture("_MainTex", sprite.texture);
                _batches.Add(batch);
            }
            currentBatch.matrixs.Add(instances[i].matrix);
            // Each entry is (x, y, width, height) of the sprite in UV space. The width and height
            // are the rect size divided by the texture size.
            currentBatch.uvOffset.Add(new Vector4(uvOffset.x, uvOffset.y, (sprite.rect.width / sprite.texture.width), (sprite.rect.height / sprite.texture.height)));
        }
        // The last batch is flushed here, because the loop flushes a batch only when it starts the
        // next one.
        if(currentBatch != null)
        {
            currentBatch.Flush();
        }
    }

    /// <summary>
    /// The quad is centred on the origin, with UVs covering 0 to 1. The per-instance uvOffset
    /// narrows it to each sprite.
    /// </summary>
    Mesh CreateQuadMesh(Vector2 quadSize)
    {
        //create quad mesh
        Mesh mesh = new Mesh();

        Vector2 half = quadSize / 2;

        //create 
        List<Vector3> vertices = new List<Vector3>()
        {
            new Vector2(0,0) - half,
            new Vector2(quadSize.x,0) - half,
            new Vector2(0,quadSize.y) - half,
            new Vector2(quadSize.x,quadSize.y) - half,
            
        };

        List<Vector2> uvs = new List<Vector2>()
        {
            new Vector2(0,0),
            new Vector2(1,0),
            new Vector2(0,1),
            new Vector2(1,1),
        };

        mesh.SetVertices(vertices);
        mesh.SetUVs(0, uvs);

        mesh.SetIndices(
           new int[]{
                0,1,2,
                2,1,3},
        MeshTopology.Triangles, 0);

        
        return mesh;
    }

    public void Draw()
    {
        foreach(var batch in _batches)
        {
            batch.Draw();
        }
    }
}
