using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Asset bundles (AssetBundleGroup, AssetBundleLoader, CrossAssetBundleGroup, GameRes), build settings and the small stores.</summary>
public class AssetTests : EngineTest
{
    public AssetTests()
    {
        // The project keeps its registries in statics; a new play session starts with them empty.
        foreach (var (type, field) in new[] { (typeof(AssetBundleLoader), "_assetsNameToBundleName"), (typeof(AssetBundleLoader), "_enabledLoaders"),
                                              (typeof(AssetBundleGroup), "_dict"), (typeof(GameRes), "_resGroupMap") })
            ((IDictionary)type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>
    /// Bundle files are looked up by name directly under StreamingAssets, joined with "/" rather
    /// than Path.Combine.
    /// </summary>
    static string SA(string file) { return Application.streamingAssetsPath + "/" + file; }

    static AssetBundleBuilder Bundle(string name, string path, string text) { return new AssetBundleBuilder(name).Add(path, text); }

    static string Text(Object asset) { return ((TextAsset)asset).text; }

    [Fact]
    public void GroupLoadsManifestAndAllBundlesFromStreamingAssets()
    {
        var hUi = Bundle("ui", "Assets/UI/Hello.txt", "hello").Save(SA("ui"));
        var hLua = Bundle("lua", "Assets/Lua/main.lua.txt", "return 1").Save(SA("lua"));
        new AssetBundleBuilder("main").AddManifestEntry("ui", hUi).AddManifestEntry("lua", hLua, "ui").Save(SA("main"));

        var group = AssetBundleGroup.CreateManager("main");
        var manifestReq = group.LoadManifest(null);
        Until(() => manifestReq.isDone);
        Assert.True(manifestReq.success);
        Assert.Equal(new[] { "ui", "lua" }, group.manifest.GetAllAssetBundles());
        // A group created without URLs reads its bundles from StreamingAssets, so every loader it
        // makes is internal.
        Assert.True(group.GetBundleLoader("lua").isInternal);

        var req = group.LoadAllAssetBundles();
        // Seeded with a non-null value, so the Null check below proves the done callback ran and
        // passed null, rather than never running.
        object value = "not done";
        req.AddOnDone(v => value = v);
        Until(() => req.isDone);
        Assert.True(req.success);
        Assert.Null(value);
        Assert.Equal(new[] { "ui", "lua" }, group.loadedBundleNames);

        Assert.True(GameRes.ContainsAsset("Assets/UI/Hello.txt"));
        Assert.False(GameRes.ContainsAsset("Assets/UI/Other.txt"));
        Assert.Equal("hello", Text(GameRes.Load("Assets/UI/Hello.txt", typeof(TextAsset))));
        Object loaded = null;
        // The lower-case path still finds "Assets/Lua/main.lua.txt", so lookup ignores case.
        GameRes.LoadAsync("assets/lua/main.lua.txt", typeof(TextAsset), o => loaded = o);
        // LoadAsync does not call back at once; the asset arrives only after frames run.
        Assert.Null(loaded);
        Run(0.1f);
        Assert.Equal("return 1", Text(loaded));
        Assert.True(group.Contains("assets/lua/main.lua.txt", out var bundleName));
        Assert.Equal("lua", bundleName);

        bool late = false;
        // A callback added to a finished request fires immediately.
        req.AddOnDone(v => late = true);
        Assert.True(late);
    }

    [Fact]
    public void LoadingAllBundlesFailsWhenOneCannotBeRead()
    {
        var hUi = Bundle("ui", "Assets/UI/Hello.txt", "hello").Save(SA("ui"));
        // "gone" is listed in the manifest but no file is saved for it, so its read fails and the
        // whole LoadAllAssetBundles request fails with it.
        new AssetBundleBuilder("main").AddManifestEntry("ui", hUi).AddManifestEntry("gone", new Hash128(0, 0, 0, 1)).Save(SA("main"));
        var group = AssetBundleGroup.CreateManager("main");
        var manifestReq = group.LoadManifest(null);
        Until(() => manifestReq.isDone);

        var req = group.LoadAllAssetBundles();
        Until(() => req.isDone);
        Assert.False(req.success);
    }

    [Fact]
    public void GroupUpgradesAndReloadsBundlesFromUrlsWhenTheirHashChanges()
    {
        using (var server = new HttpTestServer())
        {
            var ui = Bundle("ui", "Assets/UI/Hello.txt", "v1");
            var lua = Bundle("lua", "Assets/Lua/main.lua.txt", "return 1");
            server["ui"] = ui.ToArray();
            server["lua"] = lua.ToArray();
            server["main"] = new AssetBundleBuilder("main").AddManifestEntry("ui", ui.hash).AddManifestEntry("lua", lua.hash).ToArray();

            var group = AssetBundleGroup.CreateManager("main", new[] { server.url + "main" });
            var req = group.LoadManifest(null);
            Until(() => req.isDone);
            Assert.True(req.success);
            // Each loader gets a dead URL first and the real one second; the single request to
            // "gone/ui" shows the loader falls back to the next URL after one failure.
            foreach (var loader in group.GetAllBundleLoaders()) loader.UpdateUrl(new[] { server.url + "gone/" + loader.name, server.url + loader.name });
            Assert.Equal(2, group.GetUncachedLoaders().Length);

            var upgrade = group.UpgradeAssetBundles();
            var progress = new List<float>();
            Until(() => { progress.Add(upgrade.progress); return upgrade.isDone; });
            Assert.True(upgrade.success);
            // Progress never goes backwards, and at least one sample sits in [0.5, 1), so it
            // advances while bundles are fetched rather than jumping from 0 to 1.
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Contains(progress, p => p >= 0.5f && p < 1f);
            Assert.Equal(1, server.Requests("gone/ui"));
            Assert.True(group.CheckIsAllAssetBundlesCached());
            // Upgrading only fills the cache; no bundle is loaded by it.
            Assert.Empty(group.loadedBundleNames);

            var all = group.LoadAllAssetBundles();
            Until(() => all.isDone);
            // Still one request for "ui": LoadAllAssetBundles reads the cached copy rather than
            // downloading again.
            Assert.Equal(1, server.Requests("ui"));
            var v1 = GameRes.Load("assets/ui/hello.txt", typeof(TextAsset));
            Assert.Equal("v1", Text(v1));

            ui = Bundle("ui", "Assets/UI/Hello.txt", "v2");
            server["ui"] = ui.ToArray();
            server["main"] = new AssetBundleBuilder("main").AddManifestEntry("ui", ui.hash).AddManifestEntry("lua", lua.hash).ToArray();
            req = group.LoadManifest(null);
            Until(() => req.isDone);
            Assert.True(group.HasAssetBundleDirty());
            // Only ui's hash changed in the new manifest, so only ui is dirty.
            Assert.Equal(new[] { "ui" }, group.GetUncachedLoaders().Select(l => l.name));

            var reload = group.ReloadDirtyAssetBundles(true);
            Until(() => reload.isDone);
            Assert.True(reload.success);
            // The value is the number of bundles reloaded; here 1, for ui.
            Assert.Equal(1, reload.value);
            // Unity's overloaded == reports the old asset as null once its bundle is unloaded by
            // the reload.
            Assert.True(v1 == null);
            Assert.Equal("v2", Text(GameRes.Load("assets/ui/hello.txt", typeof(TextAsset))));
            Assert.False(group.HasAssetBundleDirty());
        }
    }

    [Fact]
    public void ReloadingDirtyBundlesStopsAtTheFirstThatFails()
    {
        using (var server = new HttpTestServer())
        {
            var a = Bundle("a", "Assets/A/a.txt", "a");
            server["a"] = a.ToArray();
            // b and c have no file on the server; a loads, b fails, and c is never requested
            // because the reload stops at b.
            server["main"] = new AssetBundleBuilder("main").AddManifestEntry("a", a.hash).AddManifestEntry("b", new Hash128(0, 0, 0, 9))
                .AddManifestEntry("c", new Hash128(0, 0, 0, 7)).ToArray();
            var group = AssetBundleGroup.CreateManager("main", new[] { server.url + "main" });
            var req = group.LoadManifest(null);
            Until(() => req.isDone);
            foreach (var loader in group.GetAllBundleLoaders()) loader.UpdateUrl(new[] { server.url + loader.name });

            var reload = group.ReloadDirtyAssetBundles(false);
            Until(() => reload.isDone);
            Assert.False(reload.success);
            Assert.Equal(1, reload.value);
            Assert.Equal(new[] { "a" }, group.loadedBundleNames);
            Assert.Equal(0, server.Requests("c"));
        }
    }

    [Fact]
    public void LoaderReadsTheCacheByVersionAndByHashAndFallsBackToStreamingAssets()
    {
        using (var server = new HttpTestServer())
        {
            server["cfg"] = Bundle("cfg", "Assets/Cfg/a.txt", "one").ToArray();
            // This loader keys the cache by version number (1) rather than by hash.
            var loader = new AssetBundleLoader("cfg", 1, new[] { server.url + "cfg" });
            Assert.False(loader.IsVersionCached());
            var req = loader.LoadAsync();
            Until(() => req.isDone);
            Assert.IsType<AssetBundle>(req.value);
            Assert.True(loader.IsVersionCached());
            Assert.Equal("one", Text(loader.LoadAsset<TextAsset>("Assets/Cfg/a.txt")));

            server["cfg"] = Bundle("cfg", "Assets/Cfg/a.txt", "two").ToArray();
            // Changed server content alone does not make the loader dirty: with the same version
            // the request finishes at once, with no download and a null value.
            req = loader.ReloadIfDirtyAsync(true);
            Assert.True(req.isDone && req.success && req.value == null);
            loader.UpdateVersion(2);
            Assert.True(loader.IsLoadedVersionDirty());
            req = loader.ReloadIfDirtyAsync(true);
            Until(() => req.isDone);
            Assert.Equal("two", Text(loader.LoadAsset("assets/cfg/a.txt", typeof(TextAsset))));
            // Two requests in all: the first load and the download after the version went to 2.
            Assert.Equal(2, server.Requests("cfg"));

            loader.Unload(true);
            // Keyed by a hash instead; loading twice costs one more request, as the second load
            // comes from the cache (2 + 1 = 3).
            var byHash = new AssetBundleLoader("cfg", new Hash128(1, 2, 3, 4), new[] { server.url + "cfg" });
            for (int i = 0; i < 2; i++)
            {
                req = byHash.LoadAsync();
                Until(() => req.isDone);
                Assert.True(req.success);
                byHash.Unload(true);
            }
            Assert.Equal(3, server.Requests("cfg"));

            Bundle("cfg", "Assets/Cfg/a.txt", "shipped").Save(SA("cfg"));
            // Version -1 with no URLs makes an internal loader that reads StreamingAssets.
            var local = new AssetBundleLoader("cfg", -1, null);
            Assert.True(local.isInternal);
            req = local.LoadAsync();
            Until(() => req.isDone);
            // A short name such as "a" finds "Assets/Cfg/a.txt".
            Assert.Equal("shipped", Text(local.LoadAsset<TextAsset>("a")));
            // A second LoadAsync on a loader that is already loaded throws.
            Assert.Throws<Exception>(() => local.LoadAsync());

            // Both URLs fail, so the request ends unsuccessful rather than hanging.
            req = new AssetBundleLoader("none", 1, new[] { server.url + "none", "file:///nowhere/none" }).LoadAsync();
            Until(() => req.isDone);
            Assert.False(req.success);
        }
    }

    /// <summary>
    /// Lays out StreamingAssets for the "game" manifest: game_meta with its GameResSetting (ui with the
    /// variants hd and sd, lua), ui.hd, ui.sd and lua. Returns the bundles' hashes.
    /// </summary>
    static Dictionary<string, Hash128> LayOutGame()
    {
        // ui has the variants hd (texture scale 1) and sd (scale 0.5), shipped as the bundles
        // ui.hd and ui.sd; ui.sd keeps its assets under "Assets/UI@sd/".
        string setting = "{\"_manifestName\":\"game\",\"assetBundlePaths\":[" +
            "{\"srcPath\":\"Assets/UI\",\"outputName\":\"ui\",\"_variants\":[{\"_variant\":\"hd\",\"_textureScale\":1},{\"_variant\":\"sd\",\"_textureScale\":0.5}]}," +
            "{\"srcPath\":\"Assets/Lua\",\"outputName\":\"lua\"}]}";
        var manifest = new AssetBundleBuilder("game");
        var hashes = new Dictionary<string, Hash128>();
        foreach (var (name, b) in new[] {
            ("game_meta", new AssetBundleBuilder("game_meta").Add("GameResSetting", "Assets/Settings/game.asset", System.Text.Encoding.UTF8.GetBytes(setting))),
            ("ui.hd", Bundle("ui.hd", "Assets/UI/title.txt", "HD")), ("ui.sd", Bundle("ui.sd", "Assets/UI@sd/title.txt", "SD")),
            ("lua", Bundle("lua", "Assets/Lua/main.lua.txt", "v1")) })
            manifest.AddManifestEntry(name, hashes[name] = b.Save(SA(name)));
        manifest.Save(SA("game"));
        return hashes;
    }

    [Fact]
    public void CrossGroupTakesVariantsFromItsMetaSettingAndLoadsItsBundles()
    {
        LayOutGame();
        var group = GameRes.GetOrCreateGroup("game");
        Assert.Same(group, GameRes.GetOrCreateGroup("game"));
        // With sd listed first, the group loads ui.sd rather than ui.hd.
        group.SetVariants(new[] { "sd", "hd" });
        Assert.True(group.IsManifestDirty);
        var req = group.ReloadManifestIfDirty();
        Until(() => req.isDone);
        Assert.True(req.success);
        Assert.False(group.IsManifestDirty);
        // Bundle names are reported without their variant suffix.
        Assert.Equal(new[] { "ui", "lua" }, group.GetAllBundleNames());
        // Everything is shipped in StreamingAssets, so nothing needs downloading.
        Assert.False(group.shouldManifestDownload);
        Assert.False(group.shouldAssetBundlesDownload);

        var all = group.LoadAllBundlesAsync();
        Until(() => all.isDone);
        Assert.True(group.IsBundleLoaded("ui"));
        Assert.Equal(new[] { "ui.sd", "lua" }, AssetBundleGroup.GetManager("game").loadedBundleNames);
        Assert.Equal("SD", Text(GameRes.Load("Assets/UI@sd/title.txt", typeof(TextAsset))));

        Assert.True(group.TryLoadAsset("Assets/Lua/main.lua.txt", typeof(TextAsset), out var script));
        Assert.Equal("v1", Text(script));
        // LoadAsset hands back the same instance TryLoadAsset gave.
        Assert.Same(script, group.LoadAsset("Assets/Lua/main.lua.txt", typeof(TextAsset)));
        Object loaded = null;
        group.LoadAssetAsync("Assets/Lua/main.lua.txt", typeof(TextAsset), o => loaded = o);
        Run(0.1f);
        Assert.Same(script, loaded);

        // Unloading a bundle removes its assets from GameRes as well.
        group.UnloadBundle("lua");
        Assert.False(group.IsBundleLoaded("lua"));
        Assert.False(GameRes.ContainsAsset("Assets/Lua/main.lua.txt"));
        // Unloading the group drops it from GameRes and unloads all of its bundles.
        GameRes.UnloadResGroup("game");
        Assert.Null(GameRes.GetResGroup("game"));
        Assert.Empty(AssetBundleGroup.GetManager("game").loadedBundleNames);
    }

    [Fact]
    public void CrossGroupDownloadsANewManifestVersionAndItsChangedBundles()
    {
        var hashes = LayOutGame();
        using (var server = new HttpTestServer())
        {
            var lua = Bundle("lua", "Assets/Lua/main.lua.txt", "v2");
            server["lua"] = lua.ToArray();
            // The server's manifest keeps every hash from StreamingAssets except lua's, which now
            // points at the v2 bundle.
            hashes["lua"] = lua.hash;
            var manifest = new AssetBundleBuilder("game");
            foreach (var h in hashes) manifest.AddManifestEntry(h.Key, h.Value);
            server["game"] = manifest.ToArray();

            var group = GameRes.GetOrCreateGroup("game");
            var req = group.ReloadManifestIfDirty();
            Until(() => req.isDone);
            var all = group.LoadAllBundlesAsync();
            Until(() => all.isDone);
            // Before any URL or version is set, the group reads StreamingAssets and sees v1.
            Assert.Equal("v1", Text(group.LoadAsset("Assets/Lua/main.lua.txt", typeof(TextAsset))));

            group.UpdateURL(new[] { server.url + "game" });
            // The version bump is what makes the manifest need a download.
            group.UpdateVersion(2);
            group.UpdateURL("lua", new[] { server.url + "lua" });
            Assert.True(group.shouldManifestDownload);
            req = group.ReloadManifestIfDirty();
            Until(() => req.isDone);
            Assert.True(req.success);
            Assert.False(group.shouldManifestDownload);
            Assert.True(group.shouldAssetBundlesDownload);
            // Only lua's hash differs from the shipped manifest, so it alone is uncached.
            Assert.Equal(new[] { "lua" }, group.GetUncachedBundleNames());

            var reload = group.ReloadAllDirtyBundles();
            Until(() => reload.isDone);
            Assert.True(reload.success);
            Assert.False(group.shouldAssetBundlesDownload);
            Assert.Equal("v2", Text(group.LoadAsset("Assets/Lua/main.lua.txt", typeof(TextAsset))));
            // The manifest is downloaded once only.
            Assert.Equal(1, server.Requests("game"));
        }
    }

    [Fact]
    public void CrossGroupAnswersNoForAnAssetNoBundleHolds()
    {
        LayOutGame();
        var group = GameRes.GetOrCreateGroup("game");
        var req = group.ReloadManifestIfDirty();
        Until(() => req.isDone);
        var all = group.LoadAllBundlesAsync();
        Until(() => all.isDone);

        Assert.False(group.TryLoadAsset("Assets/Lua/none.txt", typeof(TextAsset), out var result));
        Assert.Null(group.LoadAsset("Assets/Lua/none.txt", typeof(TextAsset)));
        // Seeded non-null, and no frame runs before the check: for an asset no bundle holds, the
        // callback fires at once with null.
        Object loaded = new TextAsset("unset");
        group.LoadAssetAsync("Assets/Lua/none.txt", typeof(TextAsset), o => loaded = o);
        Assert.Null(loaded);
    }

    [Fact]
    public void LoadManifestFailsWhenTheManifestBundleHoldsNoManifest()
    {
        // No "missing" file exists in StreamingAssets, so the manifest cannot be read.
        var missing = AssetBundleGroup.CreateManager("missing").LoadManifest(null);
        Run(0.1f);
        Assert.True(missing.isDone);
        Assert.False(missing.success);

        // A bundle that exists but holds no manifest fails the same way.
        Bundle("shipped", "Assets/readme.txt", "no manifest here").Save(SA("shipped"));
        var shipped = AssetBundleGroup.CreateManager("shipped").LoadManifest(null);
        Run(0.1f);
        Assert.True(shipped.isDone);
        Assert.False(shipped.success);

        using (var server = new HttpTestServer())
        {
            server["remote"] = Bundle("remote", "Assets/readme.txt", "no manifest here").ToArray();
            var remote = AssetBundleGroup.CreateManager("remote", new[] { server.url + "remote" }).LoadManifest(null);
            Until(() => remote.isDone);
            Assert.False(remote.success);
        }
    }

    [Fact]
    public void BuildSettingIsReadFromTheResourcesAsset()
    {
        Directory.CreateDirectory(Resources.folder);
        File.WriteAllText(Path.Combine(Resources.folder, "buildSetting.asset"),
            "{\"_development\":true,\"_mode\":\"release\",\"_channel\":\"gp\",\"_appVersion\":\"1.4.2.37\"}");
        Assert.Equal("release", GameBuildSetting.mode);
        Assert.Equal("gp", GameBuildSetting.channel);
        Assert.True(GameBuildSetting.development);
        Assert.False(GameBuildSetting.forceUpdate);
        Assert.Equal(37, GameBuildSetting.versionCode);
        Assert.Equal("1.4.2", GameBuildSetting.appShortVersion);

        // "2.0" has no fourth part: versionCode falls back to 0 and appShortVersion throws.
        GameBuildSetting.appVersion = "2.0";
        Assert.Equal(0, GameBuildSetting.versionCode);
        Assert.Throws<Exception>(() => GameBuildSetting.appShortVersion);
    }

    /// <summary>Saves a bundle to StreamingAssets and loads it there, so GameRes finds its assets.</summary>
    static AssetBundleLoader LoadShipped(AssetBundleBuilder bundle, string name)
    {
        bundle.Save(SA(name));
        var loader = new AssetBundleLoader(name, -1, null);
        var req = loader.LoadAsync();
        Until(() => req.isDone);
        return loader;
    }

    static Texture2D Filled(Color color)
    {
        var t = new Texture2D(2, 2);
        t.SetPixels(Enumerable.Repeat(color, 4).ToArray());
        return t;
    }

    [Fact]
    public void AtlasSettingFindsItsSpritesByName()
    {
        // The setting lists "red.png" in lower case while the bundle holds "Red.png", and blue is
        // not listed at all.
        LoadShipped(new AssetBundleBuilder("atlas").Add("Assets/Atlas/Red.png", Filled(Color.red)).Add("Assets/Atlas/blue.png", Filled(Color.blue))
            .Add("AtlasSetting", "Assets/Atlas/icons.asset", System.Text.Encoding.UTF8.GetBytes("{\"sprites\":[\"Assets/Atlas/red.png\"]}")), "atlas");
        var atlas = (AtlasSetting)GameRes.Load("Assets/Atlas/icons.asset", typeof(AtlasSetting));
        // Every pixel of the 2x2 texture is red, so any index will do.
        var red = atlas.GetSprite("Red");
        Assert.Equal(Color.red, red.texture.GetPixels()[3]);
        Assert.Null(atlas.GetSprite("blue"));

        // Replacing the sprite array is what makes blue findable.
        atlas.sprites = new[] { red, (Sprite)GameRes.Load("Assets/Atlas/blue.png", typeof(Sprite)) };
        Assert.Equal(Color.blue, atlas.GetSprite("blue").texture.GetPixelBilinear(0.3f, 0.8f));
    }

    [Fact]
    public void AudioLoaderLoadsClipsThroughTheHostsLoader()
    {
        // AudioClip is built through its non-public constructor, hence the true argument.
        LoadShipped(new AssetBundleBuilder("audio").Add("Assets/Audio/click.wav", (Object)Activator.CreateInstance(typeof(AudioClip), true)), "audio");
        AudioLoader.loader = name => (AudioClip)GameRes.Load("Assets/Audio/" + name + ".wav", typeof(AudioClip));
        Assert.Equal("click", AudioLoader.Load("click").name);
        Assert.Null(AudioLoader.Load("missing"));
        // The loader is static; resetting it keeps it out of other tests.
        AudioLoader.loader = null;
    }

    [Fact]
    public void IOUtilWritesAndReadsUtf8Files()
    {
        string path = Path.Combine(root, "note.txt");
        Assert.False(IOUtil.Exist(path));
        IOUtil.WriteFile(path, "héllo");
        Assert.True(IOUtil.Exist(path));
        Assert.Equal("héllo", IOUtil.ReadFile(path));
        // The text starts after three leading bytes; é is written as the two UTF-8 bytes C3 A9.
        Assert.Equal(new byte[] { 0x68, 0xC3, 0xA9 }, IOUtil.ReadBytes(path).Skip(3).Take(3));
    }

    [Fact]
    public void MemoryCacheKeepsValuesUntilOverwritten()
    {
        string key = Guid.NewGuid().ToString();
        Assert.False(MemoryCache.Contains(key));
        Assert.True(MemoryCache.GetBoolean(key, true));
        MemoryCache.SetBoolean(key, false);
        Assert.False(MemoryCache.GetBoolean(key, true));
        // Storing null still creates the key, and Get then returns the stored null instead of the
        // default.
        MemoryCache.Set(key, null);
        Assert.True(MemoryCache.Contains(key));
        Assert.Null(MemoryCache.Get(key, "default"));
        Assert.Equal("default", MemoryCache.Get(key + "x", "default"));
    }

    /// <summary>
    /// The storage keeps its version, new-user flag and uuid path in statics; resetting them by
    /// reflection makes the next call read from disk again.
    /// </summary>
    static void ResetStorage(string uuidPath)
    {
        StorageManager.Root = Application.persistentDataPath;
        var t = typeof(StorageManager);
        t.GetField("_assetVersion", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        t.GetField("_isNewUser", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        t.GetField("UUIDPATH", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, uuidPath);
    }

    [Fact]
    public void StorageKeepsTheAssetVersionAndPackagesUnderItsRoot()
    {
        ResetStorage(Path.Combine(root, "uuid"));
        Assert.Equal(0, StorageManager.LoadAssetsVersion());
        StorageManager.SaveAssetsVersion(258);
        string versionFile = Path.Combine(Application.persistentDataPath, "package", "version");
        // 258 is 0x102, written as four big-endian bytes: 0, 0, 1, 2.
        Assert.Equal(new byte[] { 0, 0, 1, 2 }, File.ReadAllBytes(versionFile));
        ResetStorage(Path.Combine(root, "uuid"));
        Assert.Equal(258, StorageManager.LoadAssetsVersion());

        StorageManager.SaveAssetBundle(new byte[] { 1 }, "ui/a.bundle");
        StorageManager.SaveAssetBundle(new byte[] { 2 }, "b.bundle");
        // A name containing ".." is rejected rather than written outside the package folder.
        Assert.Throws<ArgumentException>(() => StorageManager.SaveAssetBundle(new byte[] { 3 }, "../escape"));
        // Only top-level packages are deleted; ui/a.bundle in its subfolder survives.
        StorageManager.TryDeleteAllExternalPackages();
        Assert.True(File.Exists(StorageManager.GetExternalAssetBundlePath("ui/a.bundle")));
        Assert.False(File.Exists(StorageManager.GetExternalAssetBundlePath("b.bundle")));
        Assert.Equal("file://" + SA("x"), StorageManager.GetInternalAssetBundlePath("x"));
    }

    [Fact]
    public void StorageDownloadsImagesAndCachesOnlyThoseWiderThanTenPixels()
    {
        ResetStorage(Path.Combine(root, "uuid"));
        var image = new Texture2D(16, 12);
        // Each pixel gets a different colour (the byte casts wrap), so a swapped or shifted pixel
        // fails the comparison.
        image.SetPixels(Enumerable.Range(0, 16 * 12).Select(i => (Color)new Color32((byte)(i * 7), (byte)(i * 3), 128, 255)).ToArray());
        using (var server = new HttpTestServer())
        {
            server["img/avatar.png"] = image.EncodeToPNG();
            server["img/dot.png"] = new Texture2D(4, 4).EncodeToPNG();
            var got = new Dictionary<string, Texture2D>();
            foreach (var name in new[] { "avatar.png", "dot.png", "none.png" })
                StorageManager.DownImageFromServer(server.url + "img/" + name, tex => got[name] = tex);
            Until(() => got.Count == 3);
            Assert.Equal(image.GetPixels(), got["avatar.png"].GetPixels());
            Assert.Null(got["dot.png"]);
            Assert.Null(got["none.png"]);
            Assert.True(StorageManager.ExistImage("avatar.png"));
            Assert.False(StorageManager.ExistImage("dot.png"));
        }

        Texture2D cached = null;
        StorageManager.LoadImageFromCache("avatar.png", tex => cached = tex);
        Run(0.1f);
        Assert.Equal(image.GetPixels(), cached.GetPixels());
        var half = StorageManager.ScaleTexture(cached, 8, 6);
        Assert.Equal(8 * 6, half.GetPixels().Length);
        // Pixel (x 1, y 3) of the 8x6 result, at index 3 * 8 + 1, equals the original sampled
        // bilinearly at (1 / 8, 3 / 6) = (0.125, 0.5).
        Assert.Equal(cached.GetPixelBilinear(0.125f, 0.5f), half.GetPixels()[3 * 8 + 1]);
    }

    [Fact]
    public void StorageReadsTheSavedUuidAndTellsANewUser()
    {
        string uuidDir = Path.Combine(root, "st");
        ResetStorage(uuidDir);
        Assert.True(StorageManager.IsNewUser());
        // The folder is created before SaveUUID writes into it.
        Directory.CreateDirectory(uuidDir);
        StorageManager.SaveUUID("device-1");
        Assert.Equal("device-1", StorageManager.LoadUUID());
        // The new-user answer is kept after the first call, so saving the uuid does not change it
        // until the statics are reset.
        Assert.True(StorageManager.IsNewUser());
        ResetStorage(uuidDir);
        Assert.False(StorageManager.IsNewUser());
    }
}

