using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The tile map, made in code as its scene holds it: a "Map" root with SMapGenerater, AstarPath and
/// TileHandlerHelper; "renderer" (SMapRenderer); "PathMesh/rotationY/mesh", the 3D ground (a 10 by
/// 10 MeshCollider quad, tilted -30 degrees and turned 45) with a 1-high box hill over (6..8, 6..8).
/// </summary>
public class MapTests : EngineTest
{
    /// <summary>
    /// The default map is 10 by 10 with no layers, so nothing loads or draws.
    /// </summary>
    const string EmptyMap = "{\"mapWidth\":10,\"mapHeight\":10,\"layers\":[]}";

    // Layer 0: grass and sand (one atlas texture) in chunk (0,0), an oak (another texture) in chunk
    // (1,1); layer 1: a sprite that cannot be loaded and one more grass.
    const string TileMap = @"{""mapWidth"":10,""mapHeight"":10,""backgroundColor"":{""r"":0.5,""g"":0.25,""b"":0,""a"":1},
""pathIndexes"":[""tiles/grass"",""tiles/sand""],""layers"":[
 {""layer"":0,""units"":[{""spriteIndex"":0,""position"":{""x"":3,""y"":0},""depth"":1},{""spriteIndex"":1,""position"":{""x"":4,""y"":0.5}},
  {""spriteID"":""trees/oak"",""position"":{""x"":9,""y"":0},""size"":{""x"":2,""y"":2}}]},
 {""layer"":1,""units"":[{""spriteID"":""missing"",""position"":{""x"":3,""y"":0}},{""spriteIndex"":0,""position"":{""x"":3.5,""y"":0}}]}]}";

    /// <summary>
    /// Filled from the Unity log; tests assert on exact error and warning texts.
    /// </summary>
    readonly List<string> errors = new List<string>(), warnings = new List<string>();
    readonly List<string> loads = new List<string>();
    readonly Texture2D tiles, trees;
    readonly Dictionary<string, Sprite> sprites;

    public MapTests()
    {
        Application.logMessageReceived += OnLog;
        // Map chunks and culled objects are expected on layer 8 under this name.
        LayerMask.SetLayerName(8, "MAP_CULLING");
        // These names matter: atlases are matched to textures by name, and TextureAnalytics is
        // expected to list both.
        tiles = new Texture2D(256, 256) { name = "SpriteAtlas_tiles" };
        trees = new Texture2D(128, 128) { name = "SpriteAtlas_trees" };
        sprites = new Dictionary<string, Sprite>
        {
            ["tiles/grass"] = MakeSprite("grass", tiles, new Rect(0, 0, 64, 64)),
            ["tiles/sand"] = MakeSprite("sand", tiles, new Rect(64, 128, 64, 32)),
            ["trees/oak"] = MakeSprite("oak", trees, new Rect(0, 0, 128, 128)),
        };
        // The resource cache is static, so each test starts it empty with room for 100 sprites.
        SMapResources.ClearCache();
        SMapResources.spriteCacheSize = 100;
        // Every cache miss is recorded in loads, a null result included; unknown paths give null.
        SMapResources.runtimeLoader = path => { loads.Add(path); return sprites.TryGetValue(path, out var s) ? s : null; };
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
        if (type == LogType.Warning) warnings.Add(message);
    }

    /// <summary>A sprite cut from an atlas texture, as the importer makes it.</summary>
    static Sprite MakeSprite(string name, Texture2D texture, Rect rect)
    {
        var sprite = new Sprite { name = name };
        // Texture and rect are set by reflection. Rects are in atlas pixels: sand at (64,128), 64
        // by 32, on a 256 texture spans UV (0.25,0.5) to (0.5,0.625).
        typeof(Sprite).GetProperty("texture").SetValue(sprite, texture);
        typeof(Sprite).GetProperty("rect").SetValue(sprite, rect);
        return sprite;
    }

    internal static Transform Child(Transform parent, string name, Vector3 localPosition = default(Vector3), Quaternion? rotation = null)
    {
        var t = new GameObject(name).transform;
        // worldPositionStays false keeps the given local values as they are.
        t.SetParent(parent, false);
        t.localPosition = localPosition;
        t.localRotation = rotation ?? Quaternion.identity;
        return t;
    }

    static Mesh Ground()
    {
        var mesh = new Mesh();
        // A 10 by 10 quad on y = 0; with this winding its normal points up (+y).
        mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 0), new Vector3(10, 0, 10) };
        mesh.triangles = new[] { 0, 1, 2, 2, 1, 3 };
        return mesh;
    }

    internal static SMapGenerater MakeMap(string json = EmptyMap, bool async = false)
    {
        var map = new GameObject("Map");
        var generater = map.AddComponent<SMapGenerater>();
        map.AddComponent<AstarPath>();
        map.AddComponent<TileHandlerHelper>();
        var renderer = Child(map.transform, "renderer").gameObject.AddComponent<SMapRenderer>();
        renderer.mapData = new TextAsset(json);
        renderer.material = new Material(Shader.Find("Sprites/Default"));
        // Set through reflection before any frame has run.
        SetField(renderer, "_loadAsync", async);
        // PathMesh tilts -30 degrees about x and rotationY turns 45 about y; the ground quad sits
        // under both.
        var mesh = Child(Child(Child(map.transform, "PathMesh", default(Vector3), Quaternion.Euler(-30, 0, 0)), "rotationY", default(Vector3), Quaternion.Euler(0, 45, 0)), "mesh");
        mesh.gameObject.AddComponent<MeshCollider>().sharedMesh = Ground();
        // Centred at (7,0.5,7) with size (2,1,2): the top is at y = 1 over x and z from 6 to 8.
        Child(mesh, "hill", new Vector3(7, 0.5f, 7)).gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        return generater;
    }

    /// <summary>
    /// Needs a live map; with none, 2D-to-3D conversion returns its input unchanged.
    /// </summary>
    internal static Vector3 To2D(float x, float y, float z) { return SMapTransformUtil.ConvertWorld3DPointTo2D(new Vector3(x, y, z)); }

    internal static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < eps, "expected " + expected + " got " + actual);
    }

    internal static SMapMovementAgentController MakeHero(Vector3 at3D, float speed = 2)
    {
        var go = new GameObject("hero");
        // The 5 added to z is deliberately off the ground: after one tick the agent has set its z
        // from the ground.
        go.transform.position = To2D(at3D.x, at3D.y, at3D.z) + new Vector3(0, 0, 5);
        go.AddComponent<Seeker>();
        var agent = go.AddComponent<SMapMovementAgentController>();
        agent.speed = speed;
        return agent;
    }

    static Camera MakeCamera(Vector3 position, float size)
    {
        // The MainCamera tag makes it Camera.main.
        var cam = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.transform.position = position;
        cam.orthographicSize = size;
        return cam;
    }

    /// <summary>
    /// Recorded calls span frames; only those of the current frame count.
    /// </summary>
    static List<DrawCall> DrawsThisFrame() { return Graphics.drawCalls.Where(c => c.frame == Time.frameCount).ToList(); }

    // ---- rendering ---------------------------------------------------------------------------

    [Fact]
    public void RendererBuildsLayersAndChunksAndEachVisibleChunkDrawsItsBatchEveryFrame()
    {
        var map = MakeMap(TileMap);
        // A camera at (7,0) with size 2 overlaps the chunks of all three batches.
        var cam = MakeCamera(new Vector3(7, 0, -10), 2);
        cam.gameObject.AddComponent<Camera2DTrigger>();
        cam.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        Run(0.1f);

        var renderer = map.mapRenderer;
        Assert.True(renderer.isLoaded);
        Assert.Equal(new Color(0.5f, 0.25f, 0, 1), renderer.backgroundColor);
        var layers = renderer.GetComponentsInChildren<SMapLayerRenderer>();
        Assert.Equal(new[] { "Layer(0)", "Layer(1)" }, layers.Select(l => l.name));
        Assert.Equal(new[] { "Chunk_0_0", "Chunk_3_0" }, layers[0].GetComponentsInChildren<SMapChunk>().Select(c => c.name));
        Assert.Equal(8, renderer.GetComponentsInChildren<SMapChunk>()[0].gameObject.layer);
        Assert.Contains("Sprite is null,path = missing", warnings);
        // Each path loads once: layer 1's grass comes from the cache, and the missing sprite is
        // asked for once.
        Assert.Equal(new[] { "tiles/grass", "tiles/sand", "trees/oak", "missing" }, loads);

        var draws = DrawsThisFrame();
        // One draw per chunk and texture: grass and sand share the tiles atlas, the oak uses
        // trees, and layer 1 draws its grass alone.
        Assert.Equal(3, draws.Count);
        Assert.All(draws, d => Assert.False(d.material.enableInstancing));
        // The synchronous build draws with one copy of the renderer's material, instancing off;
        // the async build below uses the shared material itself.
        Assert.Single(draws.Select(d => d.material).Distinct());
        Assert.NotSame(map.mapRenderer.material, draws[0].material);
        Assert.Equal(new[] { tiles, trees, tiles }, draws.Select(d => d.properties.GetTexture("_MainTex")));
        var grassAndSand = draws[0].mesh;
        // Two quads of four vertices, one for grass and one for sand.
        Assert.Equal(8, grassAndSand.vertexCount);
        // A quad of the unit's size centred on its position: grass at (3,0) starts at (2.5,-0.5)
        // with z from its depth of 1; the 2 by 2 oak at (9,0) starts at (8,-1).
        Assert.Equal(new Vector3(2.5f, -0.5f, 1), grassAndSand.vertices[0]);
        Assert.Equal(new Vector2(0.25f, 0.5f), grassAndSand.uv[4]);
        Assert.Equal(new Vector2(0.5f, 0.625f), grassAndSand.uv[7]);
        // Each quad's indices are offset by 4.
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 4, 5, 6, 6, 5, 7 }, grassAndSand.triangles);
        Assert.Equal(new Vector3(8, -1, 0), draws[1].mesh.vertices[0]);

        // Batches are drawn again every frame without a rebuild.
        PlayerLoop.Tick(0.02f);
        Assert.Equal(3, DrawsThisFrame().Count);

        // The camera looks away: its trigger leaves every chunk, whose render nodes are hidden.
        cam.transform.position = new Vector3(100, 100, -10);
        Run(0.1f);
        Assert.Empty(DrawsThisFrame());
        Assert.All(renderer.GetComponentsInChildren<SMapChunkRenderer>(true), r => Assert.False(r.gameObject.activeSelf));
        // At x = 12 only the oak's chunk is in view.
        cam.transform.position = new Vector3(12, 0, -10);
        Run(0.1f);
        Assert.Equal(new[] { trees }, DrawsThisFrame().Select(d => d.properties.GetTexture("_MainTex")));
        Assert.Empty(errors);
    }

    [Fact]
    public void AsyncLoadingBuildsWithTheSharedMaterialAndReportsProgress()
    {
        var map = MakeMap(TileMap, async: true);
        Assert.False(map.mapRenderer.isLoaded);
        Until(() => map.mapRenderer.isLoaded, "the map");
        Assert.Equal(3, DrawsThisFrame().Count);
        Assert.Same(map.mapRenderer.material, DrawsThisFrame()[0].material);

        var data = map.mapRenderer.renderData.layers[0];
        var layer = new GameObject("layer").AddComponent<SMapLayerRenderer>();
        // A layer with no data needs a build.
        Assert.True(layer.CheckIfNeedRebuild());
        // These units go into layer 0's own data, which the map renderer also holds.
        data.units.Add(new SMapRenderUnit { spriteID = "tiles/sand", position = new Vector2(3, 5) });
        data.units.Add(new SMapRenderUnit { spriteID = "tiles/sand", position = new Vector2(9, 5) });
        var req = layer.SetupAsync(data, 10, 10, new Material(Shader.Find("Sprites/Default")), new List<string> { "tiles/grass", "tiles/sand" });
        Until(() => req.completed, "the layer");
        Assert.False(req.keepWaiting);
        Assert.Equal(0.75f, req.progress);
        Assert.Equal(4, layer.GetComponentsInChildren<SMapChunk>().Length);
        Assert.False(layer.CheckIfNeedRebuild());
        // Setting up again with the same data replaces the chunks rather than adding to them; the
        // Run lets the old ones be destroyed.
        req = layer.SetupAsync(data, 10, 10, new Material(Shader.Find("Sprites/Default")), new List<string> { "tiles/grass", "tiles/sand" });
        Until(() => req.completed, "the layer again");
        Run(0.1f);
        Assert.Equal(4, layer.GetComponentsInChildren<SMapChunk>().Length);

        // The request holds a coroutine until it completes, and tells onCompleted each time.
        var request = new SMap.AsyncRequest();
        int told = 0, resumed = 0;
        request.onCompleted += () => told++;
        layer.StartCoroutine(Wait(request, () => resumed++));
        Run(0.1f);
        Assert.Equal(0, resumed);
        request.progress = 0.5f;
        // Each set to true notifies onCompleted, so two sets tell it twice, while the coroutine
        // resumes once.
        request.completed = true;
        request.completed = true;
        PlayerLoop.Tick(0.02f);
        Assert.Equal(1, resumed);
        Assert.Equal(2, told);
    }

    static IEnumerator Wait(SMap.AsyncRequest request, Action then)
    {
        yield return request;
        then();
    }

    [Fact]
    public void ResourcesFindAtlasSpritesAndCacheLoadedSprites()
    {
        var atlas = ScriptableObject.CreateInstance<AtlasSetting>();
        atlas.name = "tiles";
        atlas.sprites = new[] { MakeSprite("T3-0101", tiles, new Rect(0, 0, 8, 8)), MakeSprite("7", tiles, new Rect(8, 0, 8, 8)) };
        SMapResources.RegAtlas(atlas);
        // Tile sprites are looked up in the atlas named "tiles"; (3,5) has no match and gives
        // null.
        Assert.Same(atlas.sprites[0], SMapResources.FindTileSprite(3, 4));
        Assert.Null(SMapResources.FindTileSprite(3, 5));
        // Block lookup throws until an atlas named "blocks" is registered.
        Assert.Throws<KeyNotFoundException>(() => SMapResources.FindBlockSprite(7));
        var blocks = ScriptableObject.CreateInstance<AtlasSetting>();
        blocks.name = "blocks";
        blocks.sprites = atlas.sprites;
        SMapResources.RegAtlas(blocks);
        Assert.Same(atlas.sprites[1], SMapResources.FindBlockSprite(7));
        // GetAtlas matches a texture's name against atlas names.
        Assert.Same(blocks, SMapResources.GetAtlas(new Texture2D(1, 1) { name = "blocks" }));

        Assert.Same(sprites["tiles/grass"], SMapResources.LoadSprite("tiles/grass"));
        Assert.Same(sprites["tiles/grass"], SMapResources.LoadSprite("tiles/grass"));
        // A null result is cached too: the second "nothing" does not reach the loader.
        Assert.Null(SMapResources.LoadSprite("nothing"));
        Assert.Null(SMapResources.LoadSprite("nothing"));
        Assert.Equal(new[] { "tiles/grass", "nothing" }, loads);

        // The least recently used sprite goes first when the cache is full.
        SMapResources.spriteCacheSize = 2;
        // With room for 2, sand evicts grass as least recently used, "nothing" is a hit, and grass
        // must load again, evicting sand.
        SMapResources.LoadSprite("tiles/sand");
        SMapResources.LoadSprite("nothing");
        SMapResources.LoadSprite("tiles/grass");
        Assert.Equal(new[] { "tiles/grass", "nothing", "tiles/sand", "tiles/grass" }, loads);
        SMapResources.ClearCache();
        SMapResources.runtimeLoader = null;
        // With an empty cache and no loader, loading throws.
        Assert.Equal("Runtime Loader should be set", Assert.Throws<Exception>(() => SMapResources.LoadSprite("nothing")).Message);
    }

    [Fact]
    public void DrawersBatchInstancesByTexture()
    {
        var mat = new Material(Shader.Find("Sprites/Default")) { enableInstancing = true };
        Func<Sprite, float, GPUInstanceDrawer.InstanceMeta> at = (s, x) => new GPUInstanceDrawer.InstanceMeta { sprite = s, matrix = Matrix4x4.Translate(new Vector3(x, 0, 0)) };
        var grass = sprites["tiles/grass"];
        var sand = sprites["tiles/sand"];
        var oak = sprites["trees/oak"];
        // The null sprite is skipped. Instances batch in runs of one texture: grass and sand
        // (tiles), then oak (trees), then the second grass starts a third batch.
        var list = new List<GPUInstanceDrawer.InstanceMeta> { at(grass, 0), at(sand, 1), at(null, 2), at(oak, 3), at(grass, 4) };

        new GPUInstanceDrawer(mat, list).Draw();
        var draws = DrawsThisFrame();
        Assert.Equal(3, draws.Count);
        Assert.All(draws, d => Assert.True(d.instanced));
        Assert.Equal(new[] { 2, 1, 1 }, draws.Select(d => d.matrices.Length));
        // The second instance of the first run is the sand at x = 1.
        Assert.Equal(new Vector3(1, 0, 0), draws[0].matrices[1].MultiplyPoint(Vector3.zero));
        // UV rects are (x, y, width, height) over the 256 atlas: the 64-pixel grass is 0.25
        // square.
        Assert.Equal(new[] { new Vector4(0, 0, 0.25f, 0.25f), new Vector4(0.25f, 0.5f, 0.25f, 0.125f) }, draws[0].properties.GetVectorArray("unity_SpriteUVArray"));
        // A unit quad centred on the origin; each instance's matrix places it.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), draws[0].mesh.vertices[3]);

        // An instanced batch holds at most 1021 matrices.
        PlayerLoop.Tick(0.02f);
        // 1022 instances split as 1021 + 1.
        new GPUInstanceDrawer(Vector2.one, mat, Enumerable.Range(0, 1022).Select(i => at(grass, i)).ToList()).Draw();
        Assert.Equal(new[] { 1021, 1 }, DrawsThisFrame().Select(d => d.matrices.Length));

        PlayerLoop.Tick(0.02f);
        // The cross drawer bakes positions into its meshes and turns instancing off on the
        // material it is given.
        new CrossInstanceDrawer(Vector2.one, mat, list).Draw();
        draws = DrawsThisFrame();
        Assert.False(mat.enableInstancing);
        Assert.Equal(3, draws.Count);
        Assert.All(draws, d => Assert.False(d.instanced));
        Assert.Equal(new Vector3(-0.5f, -0.5f, 0), draws[0].mesh.vertices[0]);
        // The oak at x = 3 covers its whole 128-pixel texture, so its corner UV is (1,1).
        Assert.Equal(new Vector3(3.5f, 0.5f, 0), draws[1].mesh.vertices[3]);
        Assert.Equal(new Vector2(1, 1), draws[1].mesh.uv[3]);

        PlayerLoop.Tick(0.02f);
        // A null material logs an error and draws nothing.
        new BatchMeshDrawer(null, list).Draw();
        Assert.Contains("Material can not be null!", errors);
        Assert.Empty(DrawsThisFrame());

        var test = new GameObject("test").AddComponent<GPUInstanceTest>();
        test.mat = mat;
        test.sprites = new[] { grass, sand };
        Run(0.04f);
        Assert.Equal(10, DrawsThisFrame().Sum(d => d.matrices.Length));
    }

    [Fact]
    public void BlocksAndItemsSetTheirMeshAndTextureWhenFirstSeen()
    {
        // Camera at the origin with size 5: the block at the origin is in view, the item at x = 20
        // is not.
        var cam = MakeCamera(new Vector3(0, 0, -10), 5);
        var block = new GameObject("block").AddComponent<SBlockBase>();
        SetField(block, "_sprite", sprites["trees/oak"]);
        block.GetComponent<MeshFilter>().sharedMesh = Ground();
        var item = new GameObject("item").AddComponent<SMapItemRenderer>();
        SetField(item, "_sprite", sprites["tiles/sand"]);
        item.transform.position = new Vector3(20, 0, 0);
        PlayerLoop.Tick(0.02f);

        var block2 = new MaterialPropertyBlock();
        Assert.True(block.isVisible);
        block.GetComponent<MeshRenderer>().GetPropertyBlock(block2);
        Assert.Same(trees, block2.GetTexture("_MainTex"));
        // The item gets no mesh until it is first seen.
        Assert.Null(item.GetComponent<MeshFilter>().sharedMesh);

        cam.transform.position = new Vector3(20, 0, -10);
        PlayerLoop.Tick(0.02f);
        Assert.False(block.isVisible);
        // Out of view, the block reports itself invisible and disables itself.
        Assert.False(block.enabled);
        var mesh = item.GetComponent<MeshFilter>().sharedMesh;
        // Sand is 64 by 32 pixels and becomes 0.64 by 0.32 units, i.e. 100 pixels a unit, centred
        // on the item.
        Assert.Equal(new[] { new Vector3(-0.32f, 0.16f, 0), new Vector3(0.32f, 0.16f, 0), new Vector3(-0.32f, -0.16f, 0), new Vector3(0.32f, -0.16f, 0) }, mesh.vertices);
        Assert.Equal(new Vector2(0.25f, 0.5f), mesh.uv[2]);
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles);
        item.GetComponent<MeshRenderer>().GetPropertyBlock(block2);
        Assert.Same(tiles, block2.GetTexture("_MainTex"));
        item.sprite = null;
        // A null sprite empties the same mesh rather than replacing it.
        Assert.Equal(0, mesh.vertexCount);

        var atlas = ScriptableObject.CreateInstance<AtlasSetting>();
        atlas.name = tiles.name;
        atlas.material = new Material(Shader.Find("Sprites/Default"));
        SMapResources.RegAtlas(atlas);
        var quad = new GameObject("quad").AddComponent<SItemRenderer>();
        quad.SetSprite(sprites["tiles/sand"], new Bounds(Vector3.zero, new Vector3(2, 1, 0)));
        // The material comes from the atlas named like the sprite's texture.
        Assert.Same(atlas.material, quad.renderer.sharedMaterial);
        // The mesh fills the given bounds: size (2,1) puts a corner at (1,0.5).
        Assert.Equal(new Vector3(1, 0.5f, 0), quad.rawMesh.vertices[3]);
        Assert.Equal(new Vector2(0.5f, 0.625f), quad.rawMesh.uv[3]);
        quad.sprite = sprites["tiles/grass"];
        // updateSprite rebuilds the UVs from the new sprite: grass tops out at (0.25,0.25).
        quad.updateSprite();
        Assert.Equal(new Vector2(0.25f, 0.25f), quad.GetComponent<MeshFilter>().sharedMesh.uv[3]);
        quad.SetSprite(null, new Bounds());
        // Null is rejected with an error naming the object.
        Assert.Contains("SetSprite nul:quad", errors);
    }

    // ---- 2D/3D conversions and the generator -------------------------------------------------

    [Fact]
    public void GeneraterFindsItsPartsAndTheMapSize()
    {
        var map = MakeMap();
        var bg = Child(map.transform, "background").gameObject.AddComponent<SMapBackgroundRenderer>();
        Assert.Same(map, SMapGenerater.Instance);
        Assert.Same(map.transform.Find("PathMesh/rotationY"), map.physicWorldSpace);
        Assert.Same(map.transform.Find("PathMesh/rotationY/mesh"), map.pathMesh);
        Assert.Same(map.GetComponent<AstarPath>(), map.aStar);
        Assert.Same(map.GetComponent<TileHandlerHelper>(), map.tileHandler);
        Assert.Same(map.transform.Find("renderer").GetComponent<SMapRenderer>(), map.mapRenderer);
        Assert.Same(bg, map.backgroundRenderer);
        bg.backgroundColor = Color.red;
        Assert.Equal(Color.red, bg.GetComponent<MeshRenderer>().sharedMaterial.color);
        Assert.Null(map.transform.Find("items"));
        // items is made on first access.
        Assert.Same(map.items, map.transform.Find("items"));
        Assert.Equal(10, map.sizeX3D);
        Assert.Equal(10, map.sizeZ3D);
        var size = SMapGenerater.MapSize2D();
        // The map's diagonal is 10√2 = 14.142 wide; the 30-degree tilt halves its depth to 7.071.
        Assert.Equal(14.142f, size.x, 3);
        Assert.Equal(7.071f, size.y, 3);

        Object.DestroyImmediate(map.gameObject);
        Assert.Null(SMapGenerater.Instance);
        // With no map, 2D points pass through unchanged.
        Assert.Equal(new Vector3(1, 2, 3), SMapTransformUtil.ConvertWorld2DPointTo3D(new Vector3(1, 2, 3)));
    }

    [Fact]
    public void TransformUtilConvertsBetween2DAnd3DAndFindsTheGround()
    {
        MakeMap();
        // One unit along x gives 0.7071 = cos45, -0.3536 = -cos45·sin30, -0.6124 = -cos45·cos30.
        // One unit up gives (0, cos30, -sin30).
        Near(new Vector3(0.7071f, -0.3536f, -0.6124f), To2D(1, 0, 0));
        Near(new Vector3(0, 0.866f, -0.5f), To2D(0, 1, 0));
        Near(new Vector3(3, 1, 4), SMapTransformUtil.ConvertWorld2DPointTo3D(To2D(3, 1, 4)));
        // The zero-height conversion finds the y = 0 point that projects onto the given 2D point.
        var zero = SMapTransformUtil.ConvertWorld2DPointTo3DZeroHeight(new Vector2(5, 1));
        Assert.Equal(0, zero.y, 4);
        Near(new Vector2(5, 1), (Vector2)To2D(zero.x, zero.y, zero.z));
        Assert.Equal(0, SMapTransformUtil.ConvertWorld2DVectorTo3DZeroHeight(new Vector2(1, 0.5f)).y, 4);
        Assert.Equal(0.866f, SMapTransformUtil.heightMeter3DTo2D, 3);
        Assert.Equal(0.7071f, SMapTransformUtil.heightMeter2DPerUnitBlock, 3);
        // 0.8165 = 0.7071 / 0.866, the 2D block height over the 3D-to-2D height scale.
        Assert.Equal(0.8165f, SMapTransformUtil.heightMeter3DPerUnitBlock, 4);
        Assert.Equal(-94f, SMapTransformUtil.CalculateDepthForItem(0, 10, 0.25f, 4, 1, 1));

        Assert.True(SMapTransformUtil.RaycastWorld2DPointTo3D(To2D(3, 0, 4), out var ground));
        Near(new Vector3(3, 0, 4), ground);
        // The ray hits the top of the hill box, so y is 1, not 0.
        Assert.True(SMapTransformUtil.RaycastWorld2DPointTo3D(To2D(7, 1, 7), out var hill));
        Near(new Vector3(7, 1, 7), hill);
        Assert.Equal(To2D(7, 1, 7).z, SMapTransformUtil.RaycastWorld2DPointToGetZ(To2D(7, 1, 7)).z, 3);

        // Just past the top edge only the nudged rays find ground.
        var beyond = (Vector2)To2D(0, 0, 5) + new Vector2(0, 0.5f);
        Assert.False(SMapTransformUtil.RaycastWorld2DPointTo3DForNoBlur(beyond, out var none));
        Assert.Equal(Vector3.zero, none);
        Assert.True(SMapTransformUtil.RaycastWorld2DPointTo3D(beyond, out var nudged));
        // The nudged hit projects 2 below beyond.y in 2D.
        Near((Vector3)SMapTransformUtil.ConvertWorld3DPointTo2D(nudged), new Vector3(beyond.x, beyond.y - 2, To2D(nudged.x, 0, nudged.z).z));

        // Off the Default layer the ground is found only by the unmasked ray.
        map().pathMesh.gameObject.layer = 8;
        Assert.False(SMapTransformUtil.RaycastWorld2DPointTo3D(To2D(3, 0, 4), out _));
        // The out overload finds ground on any layer; the returning one uses the mask, and on a
        // miss logs an error and gives zero.
        Assert.True(SMapTransformUtil.RaycastWorld2DPointToGetZ(To2D(3, 0, 4), out var anyLayer));
        Assert.Equal(To2D(3, 0, 4).z, anyLayer.z, 3);
        Assert.Equal(Vector3.zero, SMapTransformUtil.RaycastWorld2DPointToGetZ(To2D(3, 0, 4)));
        Assert.Contains(errors, e => e.StartsWith("GetRealPositionByXYERROR:"));
    }

    static SMapGenerater map() { return SMapGenerater.Instance; }

    // ---- characters --------------------------------------------------------------------------

    [Fact]
    public void AgentWalksThePathItAskedForWithItsCallbacks()
    {
        MakeMap();
        var agent = MakeHero(new Vector3(2, 0, 2));
        var seen = new List<string>();
        agent.OnMoveStartAction += () => seen.Add("start");
        agent.OnReachCornerAction += () => seen.Add("corner");
        agent.OnTargetReachedAction += () => seen.Add("reached");
        agent.onDirUpdate += d => seen.Add("dir");
        // The path is handed back through Sync; the walk below relies on it.
        agent.onPathUpdate += path => { seen.Add("path " + path.Length); agent.Sync(path, agent.transform.position, 0, agent.speed, 0); };
        PlayerLoop.Tick(0.02f);
        Near(new Vector3(2, 0, 2), agent.physicPosition);
        // The first tick places the physical position from 2D and snaps z to the ground, with one
        // dir event.
        Near(To2D(2, 0, 2), agent.transform.position);
        Assert.Equal(new[] { "dir" }, seen);

        Assert.True(agent.MoveTo(To2D(6, 0, 2)));
        Run(1f);
        Assert.True(agent.isMoving);
        // Speed 2 for 1 s from x = 2 gives x = 4.
        Near(new Vector3(4, 0, 2), agent.physicPosition, 0.05f);
        Near(new Vector2(0.7559f, -0.6547f), agent.dir);
        Run(1.2f);
        // 4 units at 2 per second take 2 s, so by 2.2 s the walk is over.
        Assert.False(agent.isMoving);
        Near(new Vector3(6, 0, 2), agent.physicPosition);
        Near(To2D(6, 0, 2), agent.transform.position);
        Assert.Equal(new[] { "dir", "path 1", "start", "dir", "reached" }, seen);

        // A target off the ground asks for no path.
        seen.Clear();
        // Off the ground MoveTo still returns true but fires nothing.
        Assert.True(agent.MoveTo(new Vector2(100, 100)));
        Run(0.1f);
        Assert.Empty(seen);

        // Stop ends a walk where it is.
        agent.MoveTo(To2D(2, 0, 2));
        Run(0.5f);
        agent.Stop();
        var stopped = agent.physicPosition;
        Run(0.5f);
        Assert.False(agent.isMoving);
        Assert.Equal(stopped, agent.physicPosition);

        map().gameObject.SetActive(false);
        // With the map hidden, MoveTo refuses and warns.
        Assert.False(agent.MoveTo(To2D(2, 0, 2)));
        Assert.Contains("MoveTo can only be called when map is visible", warnings);
    }

    [Fact]
    public void AgentArrivesWhenTheLastStepEndsOnTheTarget()
    {
        MakeMap();
        var agent = MakeHero(new Vector3(1, 0, 1), 3);
        var reached = 0;
        agent.OnTargetReachedAction += () => reached++;
        agent.onPathUpdate += path => agent.Sync(path, agent.transform.position, 0, agent.speed, 0);
        PlayerLoop.Tick(0.02f);
        // 6 units at 0.15 a frame: the last step ends within 1e-5 of the target
        agent.MoveTo(To2D(7, 0, 1));
        Run(2.5f, 0.05f);
        Assert.False(agent.isMoving);
        // Reached fires exactly once.
        Assert.Equal(1, reached);
    }

    [Fact]
    public void PathsAreClaimedOnceAndReleasedWhenReplacedOrInError()
    {
        MakeMap();
        var agent = MakeHero(new Vector3(2, 0, 2));
        var paths = new List<Vector3[]>();
        agent.onPathUpdate += p => paths.Add(p);
        PlayerLoop.Tick(0.02f);
        agent.MoveTo(To2D(5, 0, 2));
        var first = agent.GetComponent<Seeker>().GetCurrentPath();
        PlayerLoop.Tick(0.02f);
        // A delivered path is claimed once.
        Assert.Equal(1, first.claimCount);
        agent.MoveTo(To2D(5, 0, 5));
        var second = agent.GetComponent<Seeker>().GetCurrentPath();
        PlayerLoop.Tick(0.02f);
        // Replacing the path releases the old one.
        Assert.Equal(0, first.claimCount);
        Assert.Equal(1, second.claimCount);
        Assert.Equal(2, paths.Count);
        Near(new Vector3(5, 0, 5), paths[1].Last());

        Object.DestroyImmediate(map().aStar);
        agent.MoveTo(To2D(3, 0, 3));
        var failed = agent.GetComponent<Seeker>().GetCurrentPath();
        PlayerLoop.Tick(0.02f);
        // A failed path is released and not delivered; the current path stays claimed.
        Assert.True(failed.error);
        Assert.Equal(0, failed.claimCount);
        Assert.Equal(1, second.claimCount);
        Assert.Equal(2, paths.Count);
    }

    [Fact]
    public void AgentSyncsDirMovesAndKeepsToTheGround()
    {
        MakeMap();
        var agent = MakeHero(new Vector3(3, 0, 1));
        var seen = new List<string>();
        agent.OnMoveStartAction += () => seen.Add("start");
        agent.OnReachCornerAction += () => seen.Add("corner");
        agent.OnTargetReachedAction += () => seen.Add("reached");
        agent.OnDirMoving += d => seen.Add("dirmove " + d);
        PlayerLoop.Tick(0.02f);

        // Sync catches up by the delay and walks on from the given corner index.
        agent.Sync(new[] { new Vector3(1, 0, 1), new Vector3(5, 0, 1), new Vector3(5, 0, 5) }, agent.transform.position, 1, 2, 0.5f);
        Near(new Vector3(4, 0, 1), agent.physicPosition);
        Assert.True(agent.isMoving);
        Assert.Equal(new[] { "start" }, seen);
        // 1 unit to the corner and 4 up at speed 2 take 2.5 s.
        Run(3f);
        Near(new Vector3(5, 0, 5), agent.physicPosition);
        Assert.Equal(new[] { "start", "corner", "reached" }, seen);
        // Delay 1 × speed 4 covers the 1-unit path at once: start and reached fire in this call
        // and the agent stops at the end.
        agent.Sync(new[] { new Vector3(5, 0, 5), new Vector3(5, 0, 4) }, agent.transform.position, 1, 4, 1);
        Near(new Vector3(5, 0, 4), agent.physicPosition);
        Assert.False(agent.isMoving);
        Assert.Equal(new[] { "start", "corner", "reached", "start", "reached" }, seen);
        // With a null path nothing moves and the speed argument is ignored, so speed stays 4.
        agent.Sync(null, agent.transform.position, 3, 9, 1);
        Assert.False(agent.isMoving);
        Assert.Equal(4, agent.speed);

        seen.Clear();
        agent.DirMove(new Vector2(1, 0));
        Run(0.5f);
        // 0.5 s at speed 4 moves 2 units; OnDirMoving fires once a frame, 25 times.
        Near(new Vector3(7, 0, 4), agent.physicPosition, 0.01f);
        Assert.Equal(25, seen.Count(s => s.StartsWith("dirmove")));
        agent.DirMove(Vector2.zero);
        Run(0.2f);
        Near(new Vector3(7, 0, 4), agent.physicPosition, 0.01f);
        // A zero direction stops the agent, but dirMoving keeps the last non-zero one.
        Assert.Equal(new Vector2(1, 0), agent.dirMoving);

        // At the edge the step finds no ground: the agent stays and asks for a path ahead instead.
        agent.DirMove(new Vector2(0, -1));
        Run(2f);
        Assert.True(agent.isDirMovingBlock);
        // It stops within 0.1 of the z = 0 edge with x unchanged.
        Assert.InRange(agent.physicPosition.z, 0, 0.1f);
        Assert.Equal(7, agent.physicPosition.x, 2);
    }

    [Fact]
    public void AgentSyncSpendsTheTimeLeftAfterACornerFromTheCorner()
    {
        MakeMap();
        var agent = MakeHero(new Vector3(3, 0, 1));
        PlayerLoop.Tick(0.02f);
        agent.Sync(new[] { new Vector3(1, 0, 1), new Vector3(5, 0, 1), new Vector3(5, 0, 5) }, agent.transform.position, 1, 2, 1.5f);
        // Delay 1.5 × 2 = 3 units: 2 reach the corner (5,0,1), and the last 1 goes up to (5,0,2).
        Near(new Vector3(5, 0, 2), agent.physicPosition);
    }

    static SkeletonAnimation MakeSpine(Transform parent)
    {
        var asset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
        string anim = "{ \"slots\": { \"body\": { \"color\": [ { \"time\": 0, \"color\": \"ffffffff\" } ] } } }";
        // Four animations, each a single slot colour key.
        asset.skeletonJSON = new TextAsset("{\"skeleton\":{\"spine\":\"3.6.53\"},\"bones\":[{\"name\":\"root\"}],\"slots\":[{\"name\":\"body\",\"bone\":\"root\"}],\"animations\":{"
            + string.Join(",", new[] { "Idle_F", "Idle_B", "Movement_F", "Movement_B" }.Select(n => "\"" + n + "\":" + anim)) + "}}");
        var go = new GameObject("spine");
        go.transform.SetParent(parent, false);
        // Inactive while the component is added, so skeletonDataAsset is set before its Awake runs
        // on activation.
        go.SetActive(false);
        var spine = go.AddComponent<SkeletonAnimation>();
        spine.skeletonDataAsset = asset;
        go.SetActive(true);
        return spine;
    }

    [Fact]
    public void ControllerWalksToTheClickedPointAndDragsWithTheRightButton()
    {
        MakeMap();
        var cam = MakeCamera(new Vector3(5, 0, -10), 5);
        var agent = MakeHero(new Vector3(6, 0, 3));
        // Inactive so the controller's fields are set before its Awake and OnEnable.
        agent.gameObject.SetActive(false);
        var controller = agent.gameObject.AddComponent<SMapCharactorController>();
        controller.agent = agent;
        controller.skeletonAnimation = MakeSpine(agent.transform);
        agent.gameObject.SetActive(true);
        PlayerLoop.Tick(0.02f);
        Assert.Equal("Idle_F", controller.skeletonAnimation.currentAniName);

        // Left click on the screen point over (2, 0, 3): the hero walks there facing left.
        Vector3 target = To2D(2, 0, 3);
        // The orthographic view spans x 5 ± 5·aspect and y ±5; the target maps to pixels linearly.
        Input.mousePosition = new Vector3((target.x - 5 + 5 * cam.aspect) / (10 * cam.aspect) * Screen.width, (target.y + 5) / 10 * Screen.height, 0);
        Input.SetMouseButton(0, true);
        PlayerLoop.Tick(0.02f);
        // Pressed for one tick, then released.
        Input.SetMouseButton(0, false);
        Run(1f);
        Assert.Equal("Movement_B", controller.skeletonAnimation.currentAniName);
        // Heading up the screen plays the _B animation; heading left flips the x scale to -1.
        Assert.Equal(-1, controller.skeletonAnimation.transform.localScale.x);
        Run(1.5f);
        Near(new Vector3(2, 0, 3), agent.physicPosition, 0.01f);
        Assert.Equal("Idle_B", controller.skeletonAnimation.currentAniName);

        // Dragging right with the right button moves the hero right, facing right.
        Input.SetMouseButton(1, true);
        PlayerLoop.Tick(0.02f);
        // The mouse moves while the right button is held.
        Input.mousePosition += new Vector3(100, 0, 0);
        var before = agent.transform.position;
        Run(0.5f);
        Assert.True(agent.transform.position.x > before.x + 0.5f);
        Assert.Equal("Movement_F", controller.skeletonAnimation.currentAniName);
        Assert.Equal(1, controller.skeletonAnimation.transform.localScale.x);
        Input.SetMouseButton(1, false);
        PlayerLoop.Tick(0.02f);
        Assert.False(agent.isDirMoving);
        Assert.Equal("Idle_B", controller.skeletonAnimation.currentAniName);
    }

    [Fact]
    public void CharactorRendererSortsByHeightAndHidesBehindNearerScenery()
    {
        MakeMap();
        var flat = MakeHero(new Vector3(3, 0, 3));
        var onHill = MakeHero(new Vector3(7, 1, 7));
        var flatRenderer = Child(flat.transform, "renderer").gameObject.AddComponent<SMapCharactorRenderer>();
        var hillRenderer = Child(onHill.transform, "renderer").gameObject.AddComponent<SMapCharactorRenderer>();
        var spine = MakeSpine(flat.transform);
        var hidden = spine.gameObject.AddComponent<SMapCharactorHiddenController>();
        hidden.hiddenColor = new Color(1, 1, 1, 0.5f);
        hidden.normalColor = Color.white;
        hidden.hiddenHeightOffset = 2;
        Run(0.04f);
        // On flat ground z = y.
        Assert.Equal(flatRenderer.transform.position.y, flatRenderer.transform.position.z, 3);
        Assert.Equal(1 / 0.8148f, hillRenderer.height, 3);
        // z = y - 3·(height + heightOffset); on the hill the height is 1/0.8148.
        Assert.Equal(hillRenderer.transform.position.y - 3 / 0.8148f, hillRenderer.transform.position.z, 3);

        // A house in front of the feet hides the hero and lifts its sort offset; one behind does not.
        var house = new GameObject("house");
        house.transform.position = new Vector3(flat.transform.position.x, flat.transform.position.y, -50);
        house.AddComponent<BoxCollider2D>();
        // The default 1 by 1 box still covers the hero after a 0.1 move.
        flat.transform.position += new Vector3(0.1f, 0, 0);
        Run(0.04f);
        Assert.Equal(new Color(1, 1, 1, 0.5f), spine.color);
        Assert.Equal(2, flatRenderer.heightOffset);
        // heightOffset 2 gives z = y - 6.
        Assert.Equal(flatRenderer.transform.position.y - 6, flatRenderer.transform.position.z, 3);
        // A house behind the feet (larger z) neither hides nor lifts the hero.
        house.transform.position = new Vector3(house.transform.position.x, house.transform.position.y, 50);
        flat.transform.position -= new Vector3(0.1f, 0, 0);
        Run(0.04f);
        Assert.Equal(Color.white, spine.color);
        Assert.Equal(0, flatRenderer.heightOffset);
    }

    [Fact]
    public void CameraFollowsTheHeroButKeepsItsViewOnTheMap()
    {
        MakeMap();
        var hero = MakeHero(new Vector3(5, 0, 5));
        var cam = MakeCamera(Vector3.zero, 1);
        cam.transform.SetParent(hero.transform, false);
        var field = cam.gameObject.AddComponent<SMapCharactorCameraVisualFieldController>();
        Run(0.04f);
        // The camera follows at z = -1000.
        Assert.Equal(new Vector3(hero.transform.position.x, hero.transform.position.y, -1000), cam.transform.position);

        // Near the left corner the view's left corner is pushed back onto the map's left edge.
        hero.PushOnMap(To2D(0.5f, 0, 0.5f));
        Run(0.04f);
        Vector2 pl = To2D(0, 0, 0), pt = To2D(0, 0, 10);
        Vector2 corner = (Vector2)cam.transform.position + new Vector2(-cam.aspect, 1);
        float side = (pt.x - pl.x) * (corner.y - pl.y) - (pt.y - pl.y) * (corner.x - pl.x);
        // The view's top-left corner (orthographic size 1) lies on the line through the map
        // corners at 3D (0,0,0) and (0,0,10), so the cross product is zero.
        Assert.Equal(0, side, 3);
        // The push moves the camera right of the hero.
        Assert.True(cam.transform.position.x > hero.transform.position.x);
    }

    [Fact]
    public void NavCutFitsItsRectangleAndUpdatesTheTiles()
    {
        MakeMap();
        var house = new GameObject("house");
        house.transform.position = To2D(4, 0, 4);
        var controller = Child(house.transform, "navcut").gameObject.AddComponent<SMapNavCutController>();
        var cut = Child(controller.transform, "cut").gameObject.AddComponent<NavmeshCut>();
        controller.unwalkableSize = new Vector2(6, 3);
        controller.center = new Vector2(3, 6);
        PlayerLoop.Tick(0.02f);
        Assert.True(cut.applied);
        // Size (6,3) at centre (3,6) applies as a √2 by √2 cut centred at (0.707, 0, 1.414).
        Near(new Vector3(1 / Mathf.Sqrt(2), 0, 2 / Mathf.Sqrt(2)), cut.appliedCenter);
        Assert.Equal(new Vector2(2 / Mathf.Sqrt(2), Mathf.Sqrt(2)), cut.appliedRectangleSize);
        // The controller is moved onto the 3D point under the house.
        Near(new Vector3(4, 0, 4), controller.transform.position);

        controller.unwalkableSize = new Vector2(3, 3);
        PlayerLoop.Tick(0.02f);
        // A size change alone is not applied.
        Assert.Equal(2 / Mathf.Sqrt(2), cut.appliedRectangleSize.x, 5);
        controller.forceUpdate = true;
        PlayerLoop.Tick(0.02f);
        // forceUpdate applies it and then clears itself.
        Assert.Equal(1 / Mathf.Sqrt(2), cut.appliedRectangleSize.x, 5);
        Assert.False(controller.forceUpdate);

        // Off the map nothing is cut.
        house.transform.position = new Vector3(100, 100, 0);
        controller.unwalkableSize = new Vector2(9, 9);
        controller.UpdatePosition();
        // Off the map nothing is reapplied, and the last cut stays.
        Assert.Equal(1 / Mathf.Sqrt(2), cut.appliedRectangleSize.x, 5);
    }

    [Fact]
    public void CameraTriggerShowsTheChunksItOverlaps()
    {
        var cam = MakeCamera(new Vector3(0, 0, -10), 1);
        cam.gameObject.AddComponent<Camera2DTrigger>();
        var body = cam.gameObject.AddComponent<Rigidbody2D>();
        var chunk = new GameObject("chunk");
        var shape = chunk.AddComponent<PolygonCollider2D>();
        shape.isTrigger = true;
        shape.SetPath(0, new[] { new Vector2(0, 0), new Vector2(4, -2), new Vector2(8, 0), new Vector2(4, 2) });
        var node = Child(chunk.transform, "node").gameObject;
        var cull = chunk.AddComponent<CullWithCollider2D>();
        cull.target = node;
        Run(0.1f);
        // The trigger box matches the view: 2·aspect by 2 at size 1.
        Near(new Vector2(cam.aspect * 2, 2), cam.GetComponent<BoxCollider2D>().size);
        // CullWithCollider2D puts the chunk on layer 8.
        Assert.Equal(8, chunk.layer);
        Assert.True(cull.isTargetActive);

        cam.transform.position = new Vector3(-3, 0, -10);
        Run(0.04f);
        Assert.False(node.activeSelf);
        cam.transform.position = new Vector3(9.5f, 0, -10);
        Run(0.04f);
        Assert.True(node.activeSelf);

        // Without a body on either side no trigger messages come.
        cam.transform.position = new Vector3(-3, 0, -10);
        Run(0.04f);
        // 2D trigger messages need a Rigidbody2D on one side; with the body gone the node stays
        // hidden even in view.
        Object.DestroyImmediate(body);
        cam.transform.position = new Vector3(4, 0, -10);
        Run(0.04f);
        Assert.False(node.activeSelf);

        // The culling camera's own box is solid and as big as its view.
        cam.gameObject.AddComponent<SMapCharactorCmaeraCullingWithCollider2DController>();
        Run(0.04f);
        Assert.False(cam.GetComponent<BoxCollider2D>().isTrigger);
        Near(new Vector2(cam.aspect * 2, 2), cam.GetComponent<BoxCollider2D>().size);
    }

    // ---- small pieces -------------------------------------------------------------------------

    [Fact]
    public void TriangulatorCutsConvexAndConcavePolygons()
    {
        // Fewer than three points give no triangles.
        Assert.Empty(new Triangulator(new[] { Vector2.zero, Vector2.one }).Triangulate());
        var square = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        // Triangles come out clockwise for either winding, hence the reversed order for the
        // counter-clockwise square.
        Assert.Equal(new[] { 3, 2, 1, 1, 0, 3 }, new Triangulator(square).Triangulate());
        Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, new Triangulator(square.Reverse().ToArray()).Triangulate());
        var ell = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        var tris = new Triangulator(ell).Triangulate();
        // Six vertices make four triangles.
        Assert.Equal(12, tris.Length);
        float area = 0;
        for (int i = 0; i < tris.Length; i += 3)
        {
            Vector2 a = ell[tris[i]], b = ell[tris[i + 1]], c = ell[tris[i + 2]];
            float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
            // Every triangle is clockwise (negative cross), and the areas add up to the L's 2·2 -
            // 1 = 3.
            Assert.True(cross < 0);
            area -= cross / 2;
        }
        Assert.Equal(3, area, 4);
    }

    [Fact]
    public void UniqueObjectsCopyTheirStateOntoTheSamePathUnderAnotherRoot()
    {
        var source = new GameObject("source");
        var title = Child(source.transform, "Panel", new Vector3(1, 2, 3));
        title.localScale = new Vector3(2, 2, 2);
        title.gameObject.AddComponent<Text>().text = "hello";
        // The copy's root is named "source(Clone)"; paths are resolved under it.
        var copy = Object.Instantiate(source);
        var target = copy.transform.Find("Panel");
        target.localPosition = Vector3.zero;
        target.GetComponent<Text>().text = "old";
        Child(source.transform, "Off").gameObject.SetActive(false);
        Child(copy.transform, "Off");

        var unique = title.gameObject.AddComponent<UniqueTransform>();
        unique.path = "Panel";
        unique.ApplyTo(copy.transform);
        // UniqueTransform copies local position and scale and adds itself to the target.
        Assert.Equal(new Vector3(1, 2, 3), target.localPosition);
        Assert.Equal(new Vector3(2, 2, 2), target.localScale);
        Assert.NotNull(target.GetComponent<UniqueTransform>());
        var text = title.gameObject.AddComponent<UniqueText>();
        text.path = "Panel";
        text.ApplyTo(copy.transform);
        // Text is copied only when content is set.
        Assert.Equal("old", target.GetComponent<Text>().text);
        text.content = true;
        text.ApplyTo(copy.transform);
        Assert.Equal("hello", target.GetComponent<Text>().text);
        // PropertyKeep only marks the copy: the target's text stays its own.
        var keep = title.gameObject.AddComponent<PropertyKeep>();
        keep.path = "Panel";
        target.GetComponent<Text>().text = "own";
        keep.ApplyTo(copy.transform);
        Assert.NotNull(target.GetComponent<PropertyKeep>());
        Assert.Equal("own", target.GetComponent<Text>().text);
        var active = source.transform.Find("Off").gameObject.AddComponent<UniqueGameObjectActive>();
        active.path = "Off";
        active.ApplyTo(copy.transform);
        // The inactive state is copied onto the copy's "Off".
        Assert.False(copy.transform.Find("Off").gameObject.activeSelf);

        unique.path = "Nowhere";
        unique.ApplyTo(copy.transform);
        // A missing path logs the copy root's name and the path.
        Assert.Contains("Can not find object at path source(Clone):Nowhere", errors);
    }

    [Fact]
    public void AudioCarrierLoadsTheClipNamedByItsField()
    {
        var clip = new AudioClip { name = "waves" };
        AudioLoader.loader = n => n == "waves" ? clip : null;
        var go = new GameObject("beach");
        var source = go.AddComponent<AudioSource>();
        go.AddComponent<SMap3DAudioCarrier>().audioName = "waves";
        // The GameObject's name plays no part; only audioName is loaded.
        var silent = new GameObject("waves").AddComponent<SMap3DAudioCarrier>();
        silent.gameObject.AddComponent<AudioSource>();
        silent.audioName = "wind";
        PlayerLoop.Tick(0.02f);
        Assert.Same(clip, source.clip);
        Assert.Null(silent.GetComponent<AudioSource>().clip);
        // An unknown name logs one error and leaves the clip unset.
        Assert.Equal(new[] { "Audio source not found:wind" }, errors);
    }

    [Fact]
    public void TextureAnalyticsListsAtlasAndSpineTextures()
    {
        new Texture2D(4, 4) { name = "CharaSpine_hero" }.GetHashCode();
        new GameObject("analytics").AddComponent<TextureAnalytics>();
        PlayerLoop.Tick(0.02f);
        // Nothing is listed until Refresh.
        Assert.Equal(new[] { "Refresh", "Toggle", "Count = 0" }, GUILayout.texts);
        GUILayout.clicks.Add("Refresh");
        // A click needs two ticks to show in the list.
        PlayerLoop.Tick(0.02f);
        PlayerLoop.Tick(0.02f);
        // Three names: the two atlas textures made in the constructor and the spine texture above.
        Assert.Equal(new[] { "Refresh", "Toggle", "Count = 3", "SpriteAtlas_tiles", "SpriteAtlas_trees", "CharaSpine_hero" }, GUILayout.texts);
        GUILayout.clicks.Add("Toggle");
        PlayerLoop.Tick(0.02f);
        PlayerLoop.Tick(0.02f);
        // Toggle hides the list.
        Assert.Equal(new[] { "Refresh", "Toggle" }, GUILayout.texts);
    }

    [Fact]
    public void MapDataReadsItsJson()
    {
        var raw = ScriptableObject.CreateInstance<SMapRawData>();
        JsonUtility.FromJsonOverwrite(@"{""width"":2,""height"":2,""groupName"":""g"",
""items"":[{""id"":""a"",""itemId"":""tree"",""x"":1.5,""colliderPolygon"":[{""x"":1,""y"":2}],""walkable"":true}],
""triggers"":[{""name"":""door"",""points"":[{""x"":0,""y"":0},{""x"":1,""y"":1}]}],
""scaleBlocks"":[{""height"":1,""topBlockId"":""b""},{""height"":1,""topBlockId"":""b"",""detialHeights"":[3]},{""height"":1,""topBlockId"":""""},{""height"":2,""topBlockId"":""b"",""unWalkable"":true}]}", raw);
        Assert.Equal(new Vector2(1, 2), raw.items[0].colliderPolygon[0]);
        Assert.True(raw.items[0].walkable);
        Assert.Equal("door", raw.triggers[0].name);
        // Blocks are stored row by row: (x,y) is index y·width + x, so (1,1) in a 2-wide map is 3.
        Assert.Same(raw.scaleBlocks[3], raw.GetBlockData(1, 1));
        // Blocks with the same height and top block compare equal, though only one has
        // detialHeights.
        Assert.Equal(raw.GetBlockData(0, 0), raw.GetBlockData(1, 0));
        // An empty topBlockId makes the block empty.
        Assert.True(raw.GetBlockData(0, 1).isEmpty);
        var unset = new SMapRawData.SRawScaleBlock();
        Assert.True(unset.isEmpty);
        Assert.False(unset.Equals(unset));
        Assert.NotEqual(raw.GetBlockData(0, 0), raw.GetBlockData(1, 1));

        var tile = new SMapRawDataV2.SRawTile { id = "t", tileId = 4, edgeId = new[] { 1, 2 }, items = new SMapRawDataV2.BaseMapComponent[] { new SMapRawDataV2.BaseMapComponent { id = "leaf", x = 2 } } };
        var back = JsonUtility.FromJson<SMapRawDataV2.SRawTile>(JsonUtility.ToJson(tile));
        Assert.Equal(new[] { 1, 2 }, back.edgeId);
        Assert.Equal(2, back.items[0].x);

        var dynamic = LitJson.JsonMapper.ToObject<SMapDynamicDataV2>(@"{""name"":""d"",""mapName"":""m"",""objects"":[{""name"":""npc"",""spritePath"":""p"",""categoryPath"":[""a"",""b""],
""properties"":[{""name"":""pos"",""value"":[1.5,2.0,-3.25]},{""name"":""path"",""value"":[[1.0,0.0,0.0],[1,2,3]]}]}]}");
        var npc = dynamic.objects[0];
        Assert.Equal(new Vector3(1.5f, 2, -3.25f), SMapDynamicDataDetailObject.PositionValue(npc.PropertyWithName("pos").value));
        // Whole numbers such as [1,2,3] are not read as a position: that entry becomes zero and
        // logs the one error.
        Assert.Equal(new[] { new Vector3(1, 0, 0), Vector3.zero }, SMapDynamicDataDetailObject.SetValue(npc.PropertyWithName("path").value));
        Assert.Single(errors);
        Assert.Null(npc.PropertyWithName("none"));
        var clone = (SMapDynamicDataDetailObject)npc.Clone();
        clone.categoryPath[0] = "z";
        clone.properties[0].name = "moved";
        Assert.Equal(new[] { "a", "b" }, npc.categoryPath);
        Assert.Equal("pos", npc.properties[0].name);
        // Clone copies categoryPath and each property but shares the property values.
        Assert.Same(npc.properties[0].value, clone.properties[0].value);

        var setting = ScriptableObject.CreateInstance<SMapDynamicDataEditorSetting>();
        JsonUtility.FromJsonOverwrite(@"{""objectSettings"":[{""name"":""npc"",""components"":[""Talk""]}]}", setting);
        Assert.Equal(new[] { "Talk" }, setting.SettingWithName("npc").components);
        // An unknown name gives null.
        Assert.Null(setting.SettingWithName("shop"));
    }
}
