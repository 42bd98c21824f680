/*
 * Splits one map layer's units into chunks in isometric space and creates an SMapChunk child for
 * each chunk. This happens either all at once or across frames in a coroutine that reports through
 * an AsyncRequest. DivideToChunk maps each unit position onto the normalized iso axes with an
 * inverted 2x2 matrix and buckets it into a 5 by 5 grid over the map size. CreateChunk then builds
 * and registers each chunk, and Draw and CheckIfNeedRebuild walk the same _chunks list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SMap;

[ExecuteInEditMode]
public class SMapLayerRenderer : MonoBehaviour
{
    List<SMapChunk> _chunks;
    Material _material;
   

    public void Setup(SMapLayerData layerData, float mapWidth, float mapHeight, Material material, List<string> pathIndexes)
    {
        _material = material;
        BuildChunks(layerData, mapWidth, mapHeight, pathIndexes);
    }

    public SMap.AsyncRequest SetupAsync(SMapLayerData layerData, float mapWidth, float mapHeight, Material material, List<string> pathIndexes)
    {
        _material = material;
        return BuildChunksAsync(layerData, mapWidth, mapHeight, pathIndexes);
    }

    void DestroyAllChunks()
    {
        if (_chunks != null)
        {
            foreach(var c in _chunks)
            {
                GameObject.Destroy(c.gameObject);
            }
            _chunks.Clear();
        }
    }

    void BuildChunks(SMapLayerData layerData, float mapWidth, float mapHeight, List<string> pathIndexes)
    {
        // Builds only when no chunks exist, so repeated Setup calls keep the first result. The
        // async path instead destroys the existing chunks first.
        if (_chunks == null || _chunks.Count == 0)
        {
            _chunks = new List<SMapChunk>();
            var chunkDatas = DivideToChunk(layerData, 5, 5, mapWidth, mapHeight);
            foreach (var chunkData in chunkDatas)
            {
                CreateChunk(chunkData, pathIndexes);
            }
        }
    }

    AsyncRequest BuildChunksAsync(SMapLayerData layerData, float mapWidth, float mapHeight, List<string> pathIndexes)
    {
        var req = new AsyncRequest();
        StartCoroutine(_BuildChunksAsync(layerData, mapWidth, mapHeight, pathIndexes, req));
        return req;
    }

    IEnumerator _BuildChunksAsync(SMapLayerData layerData, float mapWidth, float mapHeight, List<string> pathIndexes, AsyncRequest req)
    {
        DestroyAllChunks();
        if (_chunks == null || _chunks.Count == 0)
        {
            _chunks = new List<SMapChunk>();
            var chunkDatas = DivideToChunk(layerData, 5, 5, mapWidth, mapHeight);
            var count = (float)chunkDatas.Count;
            var index = 0;
            var time = System.DateTime.Now;
            foreach (var chunkData in chunkDatas)
            {
                CreateChunk(chunkData, pathIndexes);
                // Progress is set before the increment, so after the last of n chunks it reads
                // (n-1)/n; completion is signalled separately.
                req.progress = index / count;
                index++;
                var span = System.DateTime.Now - time;
                // Hands control back to the frame loop once more than 0.03 s of building has
                // passed since the last yield.
                if (span.TotalSeconds > 0.03)
                {
                    yield return null;
                    time = System.DateTime.Now;
                }
            }
        }
        req.completed = true;
    }

    void CreateChunk(SMapChunkData chunkData, List<string> pathIndexes){
        var chunkName = "Chunk_" + (int)chunkData.chunkPosition.x + "_" + (int)chunkData.chunkPosition.y;
        var g_chunk = (SMapChunk)null;
        if (g_chunk == null)
        {
            g_chunk = new GameObject(chunkName).AddComponent<SMapChunk>();
            g_chunk.transform.SetParent(transform);
            g_chunk.transform.localPosition = chunkData.chunkPosition;
        }
        g_chunk.Setup(chunkData, _material, pathIndexes);
        _chunks.Add(g_chunk);
    }

    List<SMapChunkData> DivideToChunk(SMapLayerData layerData, int divideX, int divideY, float mapWidth, float mapHeight)
    {
        var dirX = SMapChunkRenderer.dirX;
        var dirY = SMapChunkRenderer.dirY;
        var realDirX = dirX.normalized;
        var realDirY = dirY.normalized;
        var chunkWidth = mapWidth / divideX;
        var chunkHeight = mapHeight / divideY;

        var chunkDict = new Dictionary<Vector2, SMapChunkData>();
        var chunks = new List<SMapChunkData>();

        Matrix2x2 mat;
        mat.a = realDirX.x;
        mat.b = realDirX.y;
        mat.c = realDirY.x;
        mat.d = realDirY.y;

        // With the fixed axes the determinant is 0.894·0.447 − (−0.447)·0.894 = 0.8, so the
        // inverse exists.
        var invertMat = mat.Invert();

        var offset = -(dirX + dirY) / 2; //坐标基点转为左下角

        foreach (var unitData in layerData.units)
        {
            var position = unitData.position + offset;
            // Gives the position's coefficients along the normalized X and Y axes.
            var uvPosition = Mul(position, invertMat);

            // The cast truncates toward zero. With mapWidth 50 each chunk is 10 wide, so u 23
            // gives index 2 and u -4 gives 0, while positions beyond the map give indices past 4.
            var chunkIndex = new Vector2((int)(uvPosition.x / chunkWidth), (int)(uvPosition.y / chunkHeight));

            if (!chunkDict.ContainsKey(chunkIndex))
            {
                var chunkData = new SMapChunkData();
                chunkData.chunkPosition = chunkIndex.x* chunkWidth * realDirX + chunkIndex.y * chunkHeight * realDirY;
                // The normalized axes have magnitude 1, so each side is padded by one unit.
                chunkData.chunkSize = new Vector2(chunkWidth + realDirX.magnitude, chunkHeight + realDirY.magnitude);
                chunkDict.Add(chunkIndex, chunkData);

                // Chunks are listed in the order their first unit appears.
                chunks.Add(chunkData);
            }
            var chunk = chunkDict[chunkIndex];
            chunk.units.Add(unitData);

        }

        return chunks;
    }

    public bool CheckIfNeedRebuild()
    {
        if (_chunks == null)
            return true;
        for (var i = 0; i < _chunks.Count; ++i)
        {
            if (_chunks[i].isDirty)
            {
                return true;
            }
        }
        return false;
    }

    public void Draw()
    {
        if (_chunks == null)
            return;
        for (int i = 0; i < _chunks.Count; i++)
        {
            _chunks[i].Draw();
        }
    }

    /// <summary>
    /// Treats the vector as a row multiplied by the matrix, so rows (a, b) and (c, d) act as the
    /// basis vectors.
    /// </summary>
    Vector2 Mul(Vector2 vert, Matrix2x2 matrix)
    {
        double x = vert.x * matrix.a + vert.y * matrix.c;
        double y = vert.x * matrix.b + vert.y * matrix.d;
        return new Vector2((float)x, (float)y);
    }

    public struct Matrix2x2
    {
        public double a;
        public double b;
        public double c;
        public double d;

        public Matrix2x2 Invert()
        {
            // A zero determinant, as with parallel axes, makes the entries infinite or NaN,
            // because double division does not throw.
            var delta = a * d - b * c;
            var na = d / delta;
            var nb = -b / delta;
            var nc = -c / delta;
            var nd = a / delta;

            return new Matrix2x2()
            {
                a = na,
                b = nb,
                c = nc,
                d = nd
            };
        }
    }
}
