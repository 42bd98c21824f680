using System.Collections.Generic;
using System.Reflection;
using FenviRen;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class SpineTests : EngineTest
{
    // "attack" lasts 2 s (its last rotate key) with hit at 0.5 and 1.5 and step at 1; "idle" lasts 1 s.
    const string Json = @"{
  ""skeleton"": { ""spine"": ""3.6.53"" },
  ""bones"": [ { ""name"": ""root"" } ],
  ""slots"": [ { ""name"": ""body"", ""bone"": ""root"" } ],
  ""events"": { ""hit"": { ""int"": 7, ""string"": ""sword"" }, ""step"": {} },
  ""animations"": {
    ""attack"": {
      ""bones"": { ""root"": { ""rotate"": [ { ""time"": 0, ""angle"": 0 }, { ""time"": 2, ""angle"": 90 } ] } },
      ""events"": [ { ""time"": 0.5, ""name"": ""hit"" }, { ""time"": 1, ""name"": ""step"" }, { ""time"": 1.5, ""name"": ""hit"", ""int"": 9 } ]
    },
    ""idle"": { ""slots"": { ""body"": { ""color"": [ { ""color"": ""ffffffff"" }, { ""time"": 1, ""color"": ""ffffff00"" } ] } } }
  }
}";

    /// <summary>
    /// Errors and exceptions logged while the test runs.
    /// </summary>
    readonly List<string> errors = new List<string>();
    /// <summary>
    /// Spine state events in the order they fired.
    /// </summary>
    readonly List<string> seen = new List<string>();

    public SpineTests() { Application.logMessageReceived += OnLog; }

    public override void Dispose()
    {
        // Application.logMessageReceived is static, so the handler is removed before other tests
        // log.
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
    }

    static SkeletonDataAsset Asset(string json = Json)
    {
        var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        asset.skeletonJSON = new TextAsset(json);
        return asset;
    }

    /// <summary>A spine object as a prefab brings it in: fields set before Awake.</summary>
    static SkeletonAnimation MakeSpine(SkeletonDataAsset asset, bool async = false, string animationName = null)
    {
        var go = new GameObject("spine");
        // Inactive while the fields are set, so that activating it runs Awake with them already in
        // place.
        go.SetActive(false);
        var spine = go.AddComponent<SkeletonAnimation>();
        spine.skeletonDataAsset = asset;
        spine.asyncMode = async;
        spine.AnimationName = animationName;
        go.SetActive(true);
        return spine;
    }

    void Listen(SkeletonAnimation spine)
    {
        spine.state.Start += (s, track) => seen.Add("start " + s.GetCurrent(track).Animation.Name);
        spine.state.End += (s, track) => seen.Add("end");
        spine.state.Event += (s, track, e) => seen.Add(e.Data.Name + " " + e.Int + " " + e.String);
        spine.state.Complete += (s, track, loops) => seen.Add("complete " + loops);
    }

    [Fact]
    public void PlayRaisesEventsAndLoopEndsAsTimePasses()
    {
        var spine = MakeSpine(Asset());
        Listen(spine);
        spine.Play("attack", true);
        // 0.7 s passes the hit key at 0.5 but not the step at 1.
        Run(0.7f, 0.1f);
        Assert.Equal(new[] { "start attack", "hit 7 sword" }, seen);
        // At 1.7 s, step has fired with default int 0 and an empty string. The second hit carries
        // its own int 9 and the event's default string.
        Run(1.0f, 0.1f);
        Assert.Equal(new[] { "start attack", "hit 7 sword", "step 0 ", "hit 9 sword" }, seen);
        // At 2.7 s, the loop has wrapped at 2 with complete 1, then the hit at 2.5 fired again.
        Run(1.0f, 0.1f);
        Assert.Equal(new[] { "complete 1", "hit 7 sword" }, seen.GetRange(4, 2));
        Assert.Equal("attack", spine.AnimationName);
        Assert.Equal(2f, spine.currentAniDuration);

        seen.Clear();
        // Switching clips ends attack first. The one-shot idle completes once within 1.5 s.
        spine.Play("idle", false);
        Run(1.5f, 0.1f);
        Assert.Equal(new[] { "end", "start idle", "complete 1" }, seen);
    }

    [Fact]
    public void PlayRestartsOnlyOneShotsAndStopPauseResumeHoldTheTracks()
    {
        // The startup clip starts before Listen, so no "start idle" is seen.
        var spine = MakeSpine(Asset(), animationName: "idle");
        Assert.Equal("idle", spine.AnimationName);
        Listen(spine);
        // The second looping Play of attack changes nothing. The second one-shot idle on track 1
        // ends and restarts it.
        spine.Play("attack", true);
        spine.Play("attack", true);
        spine.Play("idle", false, 1f, 1);
        spine.Play("idle", false, 1f, 1);
        Assert.Equal(new[] { "end", "start attack", "start idle", "end", "start idle" }, seen);

        seen.Clear();
        spine.Pause();
        // While paused, a full second passes without any event.
        Run(1f, 0.1f);
        Assert.Empty(seen);
        spine.Resume();
        // The clip time was held at 0 while paused, so 0.6 s reaches the hit at 0.5.
        Run(0.6f, 0.1f);
        Assert.Equal(new[] { "hit 7 sword" }, seen);

        seen.Clear();
        spine.Stop();
        // Stop ends both tracks, one end each, and clears both names.
        Assert.Equal(new[] { "end", "end" }, seen);
        Assert.Null(spine.AnimationName);
        Assert.Equal("", spine.currentAniName);
        Assert.Null(spine.state.GetCurrent(1));
        Run(2f, 0.1f);
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void PlayWithDurationFitsTheClipIntoTheTime()
    {
        var spine = MakeSpine(Asset());
        Listen(spine);
        // The 2 s clip is fitted into 0.5 s, four times speed. 0.4 s is only 1.6 s of clip, and
        // 0.6 s passes the end.
        spine.PlayWithDuration("attack", false, 0.5f);
        Run(0.4f, 0.1f);
        Assert.DoesNotContain("complete 1", seen);
        Run(0.2f, 0.1f);
        Assert.Equal(new[] { "start attack", "hit 7 sword", "step 0 ", "hit 9 sword", "complete 1" }, seen);
    }

    [Fact]
    public void DurationAndEventCountComeFromTheJsonAndAnUnknownClipGivesZero()
    {
        var spine = MakeSpine(Asset());
        // The duration is the last key time: attack's rotate key at 2, idle's colour key at 1.
        Assert.Equal(2f, spine.GetDuration("attack"));
        Assert.Equal(1f, spine.GetDuration("idle"));
        Assert.Equal(2, spine.GetEventCount("attack", "hit"));
        Assert.Equal(1, spine.GetEventCount("attack", "step"));
        Assert.Equal(0, spine.GetEventCount("idle", "hit"));
        Assert.Empty(errors);
        // An unknown clip gives 0 and logs one error per call, two in all.
        Assert.Equal(0f, spine.GetDuration("run"));
        Assert.Equal(0, spine.GetEventCount("run", "hit"));
        Assert.Equal(2, errors.Count);
    }

    [Fact]
    public void ColorAlphaAndColorWithoutAlphaTintTheSkeleton()
    {
        var spine = MakeSpine(Asset());
        Assert.Equal(Color.white, spine.color);
        spine.color = new Color(1, 0, 0, 0.5f);
        Assert.Equal(0.5f, spine.alpha);
        // Setting alpha keeps the RGB values.
        spine.alpha = 0.25f;
        Assert.Equal(new Color(1, 0, 0, 0.25f), spine.color);
        // Setting colorWithoutAlpha keeps the current alpha, 0.25, and ignores the 0.9 passed in.
        spine.colorWithoutAlpha = new Color(0, 1, 0, 0.9f);
        Assert.Equal(new Color(0, 1, 0, 0.25f), spine.color);
    }

    [Fact]
    public void ColorWithoutAlphaReadsTheColourWithoutTheSkeletonsAlpha()
    {
        var spine = MakeSpine(Asset());
        spine.color = new Color(0, 0, 1, 0.3f);
        // Reading colorWithoutAlpha always reports alpha 1.
        Assert.Equal(new Color(0, 0, 1, 1), spine.colorWithoutAlpha);
    }

    [Fact]
    public void TimeScaleSlowsTheClipAndIgnoreTimeScaleRunsOnUnscaledTime()
    {
        var spine = MakeSpine(Asset());
        Listen(spine);
        spine.timeScale = 0.5f;
        spine.Play("attack", false);
        // At timeScale 0.5, 0.7 s is 0.35 s of clip, before the hit. 1.1 s in all gives 0.55, past
        // it.
        Run(0.7f, 0.1f);
        Assert.Equal(new[] { "start attack" }, seen);
        Run(0.4f, 0.1f);
        Assert.Equal(new[] { "start attack", "hit 7 sword" }, seen);

        seen.Clear();
        Time.timeScale = 0f;
        spine.timeScale = 0f;
        // Play still raises end and start at once even though no scaled time passes.
        spine.Play("attack", false, 2f);
        Run(0.3f, 0.1f);
        Assert.Equal(new[] { "end", "start attack" }, seen);
        spine.ignoreTimeScale = true;
        // With ignoreTimeScale, 0.3 s of unscaled time at the 2f given to Play is 0.6 s of clip,
        // past the hit at 0.5.
        Run(0.3f, 0.1f);
        Assert.Equal(new[] { "end", "start attack", "hit 7 sword" }, seen);
    }

    [Fact]
    public void AsyncModeInitializesOnALaterFrameWithOrWithoutValidData()
    {
        int initialized = 0;
        foreach (string json in new[] { Json, "{ not json" })
        {
            var go = new GameObject("async");
            go.SetActive(false);
            var spine = go.AddComponent<SkeletonAnimation>();
            spine.skeletonDataAsset = Asset(json);
            spine.asyncMode = true;
            spine.AnimationName = "idle";
            spine.onInitialized = () => initialized++;
            go.SetActive(true);
            Assert.False(spine.isInitialized);
            Assert.False(spine.valid);
            // Async loading completes outside the test's own calls, so poll for up to 500 frames
            // with a short sleep between them.
            for (int i = 0; i < 500 && !spine.isInitialized; i++)
            {
                PlayerLoop.Tick(0.02f);
                if (!spine.isInitialized) System.Threading.Thread.Sleep(1);
            }
            Assert.True(spine.isInitialized);
            Assert.Equal(json == Json, spine.valid);
            if (spine.valid) Assert.Equal("idle", spine.AnimationName);
        }
        // onInitialized fires for the broken data too. Only the broken data logs an error.
        Assert.Equal(2, initialized);
        Assert.Single(errors);
    }

    [Fact]
    public void UpdateEventsRunLocalThenWorldThenCompleteEachFrame()
    {
        var spine = MakeSpine(Asset());
        spine.UpdateLocal += r => seen.Add("local");
        spine.UpdateWorld += r => seen.Add("world " + (r == spine));
        spine.UpdateComplete += r => seen.Add("complete");
        PlayerLoop.Tick(0.1f);
        // Each frame raises local, then world, then complete, and world is passed the spine
        // itself.
        Assert.Equal(new[] { "local", "world True", "complete" }, seen);
        spine.Pause();
        PlayerLoop.Tick(0.1f);
        // A paused spine raises no update events.
        Assert.Equal(3, seen.Count);
    }

    [Fact]
    public void EffectWrapperDrivesItsSpineAndForwardsEventsUntilDestroyed()
    {
        var spine = MakeSpine(Asset());
        var go = new GameObject("effect");
        go.SetActive(false);
        var wrapper = go.AddComponent<EffectWrapper>();
        wrapper.effect = spine.gameObject;
        // The private fields are set before activation so that the wrapper starts with them.
        SetField(wrapper, "_aniName", "attack");
        SetField(wrapper, "_eventName", "hit");
        go.SetActive(true);
        wrapper.delegateOnSpineEvent = (s, track, e) => seen.Add(e.Data.Name);
        wrapper.delegateOnSpineComplete = (s, track, loops) => seen.Add("complete " + loops);
        // The duration and event count come from "attack" and "hit": 2 s and two hits.
        Assert.Equal(2f, wrapper.duration);
        Assert.Equal(2, wrapper.eventCount);

        wrapper.SetSpeed(4f);
        wrapper.SetColor(new Color(0, 0, 0, 0.5f));
        Assert.Equal(new Color(0, 0, 0, 0.5f), spine.color);
        wrapper.SetIgnoreTimeScale(true);
        Time.timeScale = 0f;
        wrapper.Play();
        // With Time.timeScale 0 and ignoreTimeScale set, 0.6 s at speed 4 is 2.4 s of clip, past
        // its 2 s end. Every event is forwarded, not only "hit".
        Run(0.6f, 0.1f);
        Assert.Equal(new[] { "hit", "step", "hit", "complete 1" }, seen);

        wrapper.Play();
        wrapper.Stop();
        Assert.Null(spine.AnimationName);
        wrapper.Play();
        // After the wrapper is destroyed, the spine still plays but nothing more is forwarded and
        // no error is logged.
        Object.DestroyImmediate(go);
        Run(0.6f, 0.1f);
        Assert.Equal(4, seen.Count);
        Assert.Empty(errors);
    }

    [Fact]
    public void GlowAndGreySwapInTintedClonesWhileEnabledAndGiveTheOriginalsBack()
    {
        var spine = MakeSpine(Asset());
        var renderer = spine.GetComponent<MeshRenderer>();
        var originals = new[] { new Material(Shader.Find("Spine/Skeleton")), new Material(Shader.Find("Spine/Skeleton")) };
        // The first original has its own cutoff and colour, to show that the clones copy them.
        originals[0].SetFloat("_Cutoff", 0.1f);
        originals[0].color = Color.red;
        renderer.sharedMaterials = originals;

        var glow = spine.gameObject.AddComponent<SpineGlow>();
        Material[] glowing = renderer.sharedMaterials;
        Assert.Equal(2, glowing.Length);
        Assert.Equal((0.1f, Color.red), (glowing[0].GetFloat("_Cutoff"), glowing[0].color));
        Assert.All(glowing, m => Assert.Equal("Spine/Skeleton-Glow", m.shader.name));
        Assert.All(glowing, m => Assert.Equal(2f, m.GetFloat("_Glow")));
        // The originals are never modified. Only the clones glow.
        Assert.Equal(0f, originals[0].GetFloat("_Glow"));
        glow.glow = 5f;
        Assert.Equal(5f, glowing[1].GetFloat("_Glow"));
        // Materials put back from outside are swapped back to the clones on the next frame.
        renderer.sharedMaterials = originals;
        PlayerLoop.Tick(0.1f);
        Assert.Equal(glowing, renderer.sharedMaterials);
        glow.enabled = false;
        Assert.Equal(originals, renderer.sharedMaterials);

        var grey = spine.gameObject.AddComponent<SpineGrey>();
        Assert.All(renderer.sharedMaterials, m => Assert.Equal("Spine/Skeleton-Grey", m.shader.name));
        Assert.All(renderer.sharedMaterials, m => Assert.Equal(1f, m.GetFloat("_Grey")));
        grey.enabled = false;
        Assert.Equal(originals, renderer.sharedMaterials);
    }

    [Fact]
    public void UpdateControllerStopsTheSpineWhileItsRendererIsOutOfView()
    {
        var spine = MakeSpine(Asset());
        spine.gameObject.AddComponent<SpineUpdateController>();
        Listen(spine);
        spine.Play("attack", false);
        Run(1f, 0.1f);
        // The renderer starts out of view, so the controller disables the spine after the first
        // frame.
        Assert.False(spine.enabled);
        Assert.Equal(new[] { "start attack" }, seen);
        var renderer = spine.GetComponent<MeshRenderer>();
        renderer.SetVisible(true);
        Assert.True(spine.enabled);
        // The time spent out of view does not advance the clip, so 0.6 s more just reaches the hit
        // at 0.5.
        Run(0.6f, 0.1f);
        Assert.Equal(new[] { "start attack", "hit 7 sword" }, seen);
        renderer.SetVisible(false);
        Assert.False(spine.enabled);

        // A renderer already visible when the controller is added keeps the spine enabled.
        var seenFirst = MakeSpine(Asset());
        seenFirst.GetComponent<MeshRenderer>().SetVisible(true);
        seenFirst.gameObject.AddComponent<SpineUpdateController>();
        PlayerLoop.Tick(0.1f);
        Assert.True(seenFirst.enabled);
    }

    [Fact]
    public void KinematicShadowSimulatesACopyAndWritesItsBonesBack()
    {
        var skeleton = new GameObject("skeleton");
        var rootBone = new GameObject("root");
        rootBone.transform.SetParent(skeleton.transform, false);
        // The 0.01 scale is what the shadow's joint anchor is converted by.
        rootBone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        rootBone.AddComponent<Rigidbody>();
        rootBone.AddComponent<SkeletonUtilityBone>().boneName = "root";
        var arm = new GameObject("arm");
        arm.transform.SetParent(rootBone.transform, false);
        arm.AddComponent<SkeletonUtilityBone>().boneName = "arm";
        arm.AddComponent<Rigidbody>();
        arm.AddComponent<Collider>();
        arm.AddComponent<Joint>().connectedAnchor = new Vector3(0, 50, 0);
        var hand = new GameObject("hand");
        hand.transform.SetParent(arm.transform, false);
        hand.AddComponent<SkeletonUtilityBone>().boneName = "hand";
        rootBone.AddComponent<SkeletonUtilityKinematicShadow>();

        PlayerLoop.Tick(0.02f);
        // Child 0 is the root bone, so the shadow is added after it as child 1.
        Transform shadow = skeleton.transform.GetChild(1);
        Assert.Equal(HideFlags.HideInHierarchy, shadow.gameObject.hideFlags);
        Assert.Equal(Vector3.one, shadow.localScale);
        // 50 × 0.01 = 0.5: the anchor is rescaled for a shadow that has unit scale.
        Assert.True(new Vector3(0, 0.5f, 0) == shadow.GetComponentInChildren<Joint>().connectedAnchor);
        // The physics components move to the shadow. The originals keep none.
        Assert.Null(rootBone.GetComponentInChildren<Rigidbody>());
        Assert.Null(rootBone.GetComponentInChildren<Joint>());
        Assert.Null(arm.GetComponent<Collider>());
        Assert.Null(shadow.GetComponentInChildren<SkeletonUtilityBone>());
        Assert.Null(shadow.GetComponent<SkeletonUtilityKinematicShadow>());

        rootBone.transform.position = new Vector3(3, 0, 0);
        Transform shadowArm = shadow.GetChild(0), shadowHand = shadowArm.GetChild(0);
        shadowArm.localPosition = new Vector3(0, 2, 0);
        shadowHand.localPosition = new Vector3(5, 5, 5);
        PlayerLoop.Tick(0.02f);
        // The shadow follows the root. Only the arm, which had a Rigidbody, takes the shadow's
        // position back, and the hand stays at zero.
        Assert.True(new Vector3(3, 0, 0) == shadow.position);
        Assert.Equal(new Vector3(0, 2, 0), arm.transform.localPosition);
        Assert.Equal(Vector3.zero, hand.transform.localPosition);
    }

    [Fact]
    public void PerformanceTestSpawnsTheTypedNumberOfSpinesAndNamesThem()
    {
        var prefab = new GameObject("hero");
        prefab.SetActive(false);
        var host = new GameObject("perf");
        host.SetActive(false);
        var perf = host.AddComponent<SpinePerformanceTest>();
        perf.prefabs = new[] { prefab };
        perf.numberInput = new GameObject("count").AddComponent<UnityEngine.UI.InputField>();
        perf.generateButton = new GameObject("go").AddComponent<UnityEngine.UI.Button>();
        host.SetActive(true);
        // Counts only active clones.
        System.Func<int> spawned = () => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "hero(Clone)" && t.gameObject.activeSelf).Length;

        perf.numberInput.text = "3";
        perf.generateButton.onClick.Invoke();
        PlayerLoop.Tick(0.02f);
        Assert.Equal(3, spawned());
        Assert.Contains("spine name:hero", GUILayout.texts);
        perf.numberInput.text = "1";
        perf.generateButton.onClick.Invoke();
        // Non-numeric input is ignored, so the count stays at the 1 asked for before, down from 3.
        perf.numberInput.text = "many";
        perf.generateButton.onClick.Invoke();
        PlayerLoop.Tick(0.02f);
        Assert.Equal(1, spawned());
    }
}
