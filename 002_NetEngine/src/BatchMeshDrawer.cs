/*
 * Draws many sprite quads with few draw calls by merging them into meshes on the CPU. The
 * constructor walks the instance list in order and starts a new MeshInstanceBatch whenever the
 * sprite texture changes. Each batch collects one world matrix and one UV rectangle per instance.
 * When a batch is closed, Flush bakes those lists into one mesh whose vertices are already in
 * world space. Draw then submits one Graphics.DrawMesh per batch, and it has to be called every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 使用MeshBuilder实现小批量绘制
/// </summary>
public class BatchMeshDrawer : IDrawer
{
    /// <summary>
    /// One texture's worth of quads, merged into a single mesh. matrixs and uvOffset are parallel
    /// lists, one entry per instance, and must stay the same length for BuildMesh.
    /// </summary>
    public class MeshInstanceBatch
    {				
        public Material material;
        Mesh _mesh;
        Texture _texture;
        public Vector2 quadSize = Vector2.one;
        /// <summary>
        /// Each batch has its own property block, so batches can use different textures while
        /// sharing one material.
        /// </summary>
        public MaterialPropertyBlock materialBlock = new MaterialPropertyBlock();
        public List<Matrix4x4> matrixs = new List<Matrix4x4>();
        public List<Vector4> uvOffset = new List<Vector4>();

        public MeshInstanceBatch()
        {
            materialBlock = new MaterialPropertyBlock();
        }
        public Texture texture
        {
            get
            {
                return _texture;
            }
            set
            {
                _texture = value;
                // Pushing the texture into the block here is what makes Draw sample this batch's
                // texture rather than the material's own.
                materialBlock.SetTexture("_MainTex", value);
            }
        }

        public void Draw()
        {
            if(material == null)
            {
                Debug.LogWarning("Material Missing");
            }
            // The identity matrix is used because BuildMesh already moved every vertex by its
            // instance matrix. Graphics.DrawMesh only draws for the current frame. The call still
            // runs when material is null; the warning above does not return.
            Graphics.DrawMesh(_mesh, Matrix4x4.identity, material, 0, null, 0, materialBlock);
        }

        public void Flush()
        {
            // Replaces the mesh with one built from the current lists, so instances added after
            // the last Flush are drawn only after another Flush.
            _mesh = BuildMesh(quadSize, matrixs, uvOffset);
        }

        /// <summary>
        /// Each instance gives 4 vertices, transformed on the CPU, and 2 triangles. quadSize is
        /// the batch's quad size.
        /// </summary>
        Mesh BuildMesh(Vector2 quadSize, List<Matrix4x4> transformMatrixs, List<Vector4> uvOffsets)
        {
            //create quad mesh
            Mesh mesh = new Mesh();

            // Subtracting half centres each quad on its local origin. With quadSize (1,1), the
            // corners are (-0.5,-0.5), (0.5,-0.5), (-0.5,0.5) and (0.5,0.5).
            Vector2 half = quadSize / 2;

            //create 
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> indices = new List<int>();

            for(int i = 0; i < transformMatrixs.Count; i++)
            {
                var matrix = transformMatrixs[i];
                var lb = new Vector2(0, 0) - half;
                var rb = new Vector2(quadSize.x, 0) - half;
                var lt = new Vector2(0, quadSize.y) - half;
                var rt = new Vector2(quadSize.x, quadSize.y) - half;

                vertices.Add(matrix.MultiplyPoint(lb));
                vertices.Add(matrix.MultiplyPoint(rb));
                vertices.Add(matrix.MultiplyPoint(lt));
                vertices.Add(matrix.MultiplyPoint(rt));
                // The uvOffset entry is read as (x, y, width, height) in UV space. For example,
                // (0.5, 0, 0.25, 0.125) gives corners from (0.5,0) to (0.75,0.125).
                var uvOffset = uvOffsets[i];
                var lbUV = new Vector2(uvOffset.x, uvOffset.y);
                var rbUV = new Vector2(uvOffset.x + uvOffset.z, uvOffset.y);
                var ltUV = new Vector2(uvOffset.x, uvOffset.y + uvOffset.w);
                var rtUV = new Vector2(uvOffset.x + uvOffset.z, uvOffset.y + uvOffset.w);

                uvs.Add(lbUV);
                uvs.Add(rbUV);
                uvs.Add(ltUV);
                uvs.Add(rtUV);

                //比如abcd四个点此时索引为每四个点之后加4
                //0,1,2,2,1,3
                indices.Add(4 * i + 0);
                // The two triangles are lb-rb-lt and lt-rb-rt, which share the rb-lt diagonal. For
                // the third instance (i = 2), the indices are 8,9,10,10,9,11.
                indices.Add(4 * i + 1);
                indices.Add(4 * i + 2);
                indices.Add(4 * i + 2);
                indices.Add(4 * i + 1);
                indices.Add(4 * i + 3);
            }

            mesh.SetVertices(vertices);
            mesh.SetUVs(0, uvs);
            mesh.SetIndices(indices.ToArray(), MeshTopology.Triangles, 0);
            return mesh;
        }
    }
   
    Mesh _mesh;

    List<MeshInstanceBatch> _batches = new List<MeshInstanceBatch>();

    public BatchMeshDrawer(Vector2 quadSize, Material material, List<GPUInstanceDrawer.InstanceMeta> instances)
    {
        Initlize(quadSize, material, instances);
    }

    public BatchMeshDrawer(Material material, List<GPUInstanceDrawer.InstanceMeta> instances)
    {
        Initlize(Vector2.one, material, instances);
    }

    /// <summary>
    /// The batch being filled is always the last one added, and it is null before any batch exists.
    /// </summary>
    MeshInstanceBatch currentBatch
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

    /// <summary>
    /// Consecutive instances with the same texture share a batch. Only adjacent runs merge, so the
    /// texture order A, B, A yields three batches.
    /// </summary>
    void Initlize(Vector2 quadSize, Material material,List<GPUInstanceDrawer.InstanceMeta> instances)
    {
        if (material == null)
        {
            Debug.LogError("Material can not be null!");
            // Returning here leaves _batches empty, so Draw later does nothing.
            return;
        }

        List<Matrix4x4> instanceMatrixs = new List<Matrix4x4>();
        List<Vector4> instanceUvOffset = new List<Vector4>();

        Texture2D lastTexture = null;
        for (int i = 0; i < instances.Count; i++)
        {
            var sprite = instances[i].sprite;

            if (sprite == null)
            {
                // Instances without a sprite are skipped and add nothing to any batch.
                continue;
            }



            var texture = sprite.texture;
            // The third entry of sprite.uv is used as the origin of the sprite's UV rectangle.
            var uvOffset = sprite.uv[2];

            bool creteNewBatch = false;
            if(_batches.Count == 0)
            {
                creteNewBatch = true;
            }
            else if (currentBatch.texture != texture)
            {
                creteNewBatch = true;
            }

            if (creteNewBatch)
            {
                if(currentBatch != null)
                {
                    // The batch that is being left is baked before the new one starts. The final
                    // batch is baked after the loop.
                    currentBatch.Flush();
                }
                var batch = new MeshInstanceBatch();
                batch.material = material;
                batch.texture = texture;
                batch.quadSize = quadSize;
                _batches.Add(batch);
            }
            currentBatch.matrixs.Add(instances[i].matrix);
            // The UV size is the sprite rect divided by the texture size. For example, a 64x32
            // rect in a 256x256 texture gives a width of 0.25 and a height of 0.125.
            currentBatch.uvOffset.Add(new Vector4(uvOffset.x, uvOffset.y, (sprite.rect.width / texture.width), (sprite.rect.height / texture.height)));
        }
        if(currentBatch != null)
        {
            currentBatch.Flush();
        }
    }

    /// <summary>
    /// Builds a single quad centred on the origin, with UVs running 0 to 1 across the whole
    /// texture.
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

    /// <summary>
    /// Submits one draw per batch, in the order the batches were built.
    /// </summary>
    public void Draw()
    {
        foreach(var batch in _batches)
        {
            batch.Draw();
        }
    }
}
