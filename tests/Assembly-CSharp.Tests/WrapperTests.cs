using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using NorbeMex;
using SLua;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Lua code using the generated wrappers of the UI switchers, link clicks, build setting, bundle groups and Spine.</summary>
public class WrapperTests : UITest
{
    readonly LuaSvr svr = new LuaSvr();

    public WrapperTests() { svr.init(null, null); }

    public override void Dispose()
    {
        base.Dispose();
        svr.luaState.Dispose();
    }

    LuaState L => svr.luaState;
    /// <summary>
    /// Lua returns multiple values as object[] and a single table as LuaTable; Lua numbers arrive
    /// as double.
    /// </summary>
    object Call(string f, params object[] args) => ((LuaFunction)L[f]).call(args);

    [Fact]
    public void LuaSwitchesTextColourFontAndGradient()
    {
        var text = MakeText("Label", new Vector2(200, 40));
        text.text = "ab";
        var color = text.gameObject.AddComponent<UITextColorSwitcher>();
        Serialize(color, "_colors", new[] { Color.yellow, Color.cyan });
        var fonts = text.gameObject.AddComponent<UITextFontSwitcher>();
        var serif = new Font("Serif");
        Serialize(fonts, "_fonts", new[] { font, serif });
        var gradient = text.gameObject.AddComponent<UITextGradientSwitcher>();
        // Index 1 selects the second entry, and pcall hands back the C# exception text as its
        // second result for index 5.
        L.doString(@"
            function run(c, f, g)
                c:SetColorByIndex(1)
                f:AutoSwitchFont()
                g.colorsTop = { { r = 1, g = 0, b = 0, a = 1 }, { r = 0, g = 1, b = 0, a = 1 } }
                g.colorsBottom = { { r = 0, g = 0, b = 1, a = 1 }, { r = 0, g = 0, b = 0, a = 1 } }
                g:SetColorByIndex(1)
                return c.currentIndex, f.text, #g.colorsTop, select(2, pcall(c.SetColorByIndex, c, 5))
            end");
        var r = (object[])Call("run", color, fonts, gradient);
        Assert.Equal(Color.cyan, text.color);
        Assert.Same(serif, text.font);
        Assert.Equal(Color.green, text.GetComponent<UIColorGradient>().colorTop);
        // f.text yields the Text component itself, and the Lua numbers come back as doubles.
        Assert.Equal(new object[] { 1.0, text, 2.0 }, new[] { r[0], r[1], r[2] });
        Assert.EndsWith("Index was outside the bounds of the array.", (string)r[3]);
    }

    [Fact]
    public void LuaListensToLinkClicksOnTagText()
    {
        var tagText = MakeText("Tagged", new Vector2(400, 100)).gameObject.AddComponent<CustomTagText>();
        var links = tagText.gameObject.AddComponent<TagLinkSupport>();
        tagText.text = "Go <Link=shop>buy</Link> now";
        // One frame lets the tag text build its layout before clicks are hit-tested.
        PlayerLoop.Tick(0.02f);
        L.doString(@"
            clicks = {}
            local function onClick(e) clicks[#clicks + 1] = e end
            function listen(ev) ev:AddListener(onClick) end
            function stop(ev) ev:RemoveListener(onClick) end");
        Call("listen", links.onClick);
        // "buy" spans x -170..-140 on the first line, y 50..30.
        Click(center + new Vector2(-145, 40));
        Click(center + new Vector2(-100, 40));
        var clicks = (LuaTable)L["clicks"];
        var e = (TagLinkSupport.HyperClickEventData)clicks[1];
        // -145 falls in the last 10 px of "buy", so the clicked character is 'y'.
        Assert.Equal("shop:y", e.linkInfo.url + ":" + e.charValue);
        // Clicking outside the link adds nothing; a missing Lua index reads as null.
        Assert.Null(clicks[2]);
        Call("stop", links.onClick);
        Click(center + new Vector2(-145, 40));
        Assert.Null(clicks[2]);
    }

    [Fact]
    public void LuaReadsAndWritesTheBuildSetting()
    {
        Directory.CreateDirectory(Resources.folder);
        // The last part of appVersion becomes versionCode 37, and the first three parts become the
        // short version.
        File.WriteAllText(Path.Combine(Resources.folder, "buildSetting.asset"), "{\"_mode\":\"release\",\"_appVersion\":\"1.4.2.37\"}");
        // A two-part appVersion cannot yield a short version, so reading it raises the error
        // caught by pcall.
        L.doString(@"
            function run()
                local read = { GameBuildSetting.mode, GameBuildSetting.versionCode, GameBuildSetting.appShortVersion, GameBuildSetting.development }
                GameBuildSetting.channel = 'ios'
                GameBuildSetting.appVersion = '2.0'
                read[5] = select(2, pcall(function() return GameBuildSetting.appShortVersion end))
                read[6] = GameBuildSetting.Instance
                return read
            end");
        var r = (LuaTable)Call("run");
        Assert.Equal(new object[] { "release", 37.0, "1.4.2", false }, new[] { r[1], r[2], r[3], r[4] });
        Assert.EndsWith("Can not parse short version from :2.0", (string)r[5]);
        Assert.Same(GameBuildSetting.Instance, r[6]);
        Assert.Equal("ios", GameBuildSetting.channel);
    }

    [Fact]
    public void LuaLoadsABundleGroupAndItsAssets()
    {
        // AssetBundleLoader keeps its registries in statics; a new play session starts with them empty.
        foreach (var field in new[] { "_assetsNameToBundleName", "_enabledLoaders" })
            ((IDictionary)typeof(AssetBundleLoader).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        var lua = new AssetBundleBuilder("lua").Add("Assets/Lua/main.lua.txt", "return 1");
        // The plugin bundle's manifest lists the lua bundle, which the group then finds through
        // it.
        new AssetBundleBuilder("plugin").AddManifestEntry("lua", lua.Save(Application.streamingAssetsPath + "/lua")).Save(Application.streamingAssetsPath + "/plugin");
        L.doString(@"
            log = {}
            function boot()
                group = CrossAssetBundleGroup('plugin')
                group:LoadSettingAndManifest(function()
                    log.names = group:GetAllBundleNames()
                    log.before = group:ContainsAsset('Assets/Lua/main.lua.txt')
                    group:LoadAllBundlesAsync()
                end)
            end
            function ask(T)
                local found, script = group:TryLoadAsset('Assets/Lua/main.lua.txt', T)
                group:LoadAssetAsync('Assets/Lua/none.lua.txt', T, function(a) log.none = a == nil end)
                return found, script, group:TryLoadAsset('Assets/Lua/none.lua.txt', T)
            end");
        Call("boot");
        var group = (CrossAssetBundleGroup)L["group"];
        // Bundles load in the background, so this polls with real sleeps; the 2000-iteration bound
        // keeps a failure from hanging the test.
        for (int i = 0; i < 2000 && !group.IsBundleLoaded("lua"); i++)
        {
            PlayerLoop.Tick(0.02f);
            Thread.Sleep(2);
        }
        var log = (LuaTable)L["log"];
        Assert.Equal("lua", ((LuaTable)log["names"])[1]);
        // Before the bundles are loaded the group does not know their assets.
        Assert.Equal(false, log["before"]);
        var r = (object[])Call("ask", typeof(TextAsset));
        Assert.Equal(true, r[0]);
        Assert.Equal("return 1", ((TextAsset)r[1]).text);
        Assert.Equal(false, r[2]);
        // The callback for the missing asset has already run with nil by the time ask returns.
        Assert.Equal(true, log["none"]);
    }

    [Fact]
    public void LuaSetsMixesAndMakesSpineEvents()
    {
        var asset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
        asset.skeletonJSON = new TextAsset("{\"events\":{\"hit\":{}},\"animations\":{\"idle\":{},\"attack\":{}}}");
        var skeleton = asset.GetSkeletonData();
        Spine.Animation idle = skeleton.FindAnimation("idle"), attack = skeleton.FindAnimation("attack");
        var hit = new EventData("hit");
        // Mixes are set both by name and by Animation; idle to idle has no mix, so it falls back
        // to DefaultMix.
        L.doString(@"
            function run(sd, idle, attack, hit)
                local data = Spine.AnimationStateData(sd)
                data.DefaultMix = 0.25
                data:SetMix('idle', 'attack', 0.5)
                data:SetMix(attack, idle, 0.125)
                local e = Spine.Event(hit)
                e.Int, e.Float, e.String = 3, 1.5, 'sword'
                return data, e, data:GetMix(idle, idle), e.Data == hit and e.Int, select(2, pcall(data.SetMix, data, 'idle', 'fly', 1))
            end");
        var r = (object[])Call("run", skeleton, idle, attack, hit);
        var data = (AnimationStateData)r[0];
        Assert.Same(skeleton, data.SkeletonData);
        // attack to attack was never set and returns DefaultMix 0.25.
        Assert.Equal(new[] { 0.5f, 0.125f, 0.25f }, new[] { data.GetMix(idle, attack), data.GetMix(attack, idle), data.GetMix(attack, attack) });
        var e = (Spine.Event)r[1];
        Assert.Equal((hit, 3, 1.5f, "sword"), (e.Data, e.Int, e.Float, e.String));
        Assert.Equal(new object[] { 0.25, 3.0 }, new[] { r[2], r[3] });
        Assert.EndsWith("Animation not found: fly", (string)r[4]);
    }
}
