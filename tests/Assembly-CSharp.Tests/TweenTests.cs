/*
 * Exercises the UAnimation tween library on engine-ticked GameObjects. The fluent Tween.Make
 * builder chains a target property, duration, delay, time scale, ease, loop mode and events. Go or
 * GoInverse then starts the tween, which the object's TweenRunner component tracks. Run and
 * PlayerLoop.Tick advance time, and assertions read transforms, captured values and callback
 * counts. Later tests cover ease functions and their selector, preset assets played through
 * TweenAnimationPlayer and TweenPlayer, tween components, and bezier waypoint paths. Private
 * serialized fields are filled with SetField, standing in for Unity's serializer.
 */
using System.Collections.Generic;
using System.IO;
using UAnimation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TweenTests : EngineTest
{
    [Fact]
    public void CodeTweenMovesToTargetAndCompletesOnce()
    {
        var go = new GameObject("mover");
        int completed = 0;
        // MoveTo with one argument starts from the object's current local position. Go takes the
        // completion callback.
        var tween = Tween.Make(go).MoveTo(new Vector3(10, 0, 0)).Duration(1f).Go(() => completed++);
        Run(0.5f);
        // Halfway through a 1 s move to x=10 with no ease set, x is near 5; the range allows for
        // frame steps.
        Assert.InRange(go.transform.localPosition.x, 4.5f, 5.5f);
        Run(0.6f);
        Assert.Equal(new Vector3(10, 0, 0), go.transform.localPosition);
        Assert.Equal(1, completed);
        // On completion the tween is destroyed and removed from the object's runner.
        Assert.True(tween.destroyed);
        Assert.Equal(0, go.GetComponent<TweenRunner>().tweenCount);
    }

    [Fact]
    public void DelayStartEventsAndUpdatesFollowTheClock()
    {
        var go = new GameObject();
        var log = new List<string>();
        float value = -1;
        // The delay is counted before time scale applies. At 0.4 s nothing has started; at 0.7 s,
        // the 0.2 s past the delay at scale 2 covers 0.4 of the 1 s duration, past the event at
        // 0.25. The tween ends at 0.5 + 1/2 = 1.0 s, so by 1.2 s the value is 4.
        Tween.Make(go).ValueTo(0, 4, v => value = v).Duration(1f).Delay(0.5f).TimeScale(2f)
            .Ease(Tween.EaseFunc.EaseInQuad)
            .OnStart(() => log.Add("start")).AddEvent(0.25f, () => log.Add("event"))
            .OnUpdate(t => log.Add("update")).Go();
        Run(0.4f);
        Assert.Empty(log);
        Assert.Equal(-1f, value);
        Run(0.3f);
        Assert.Equal(new[] { "start", "event" }, log.FindAll(s => s != "update"));
        Run(0.5f);
        Assert.Equal(4f, value);
        // A non-looping tween fires each event only once.
        Assert.Single(log.FindAll(s => s == "event"));
    }

    [Fact]
    public void PauseResumeSeekAndRemove()
    {
        var go = new GameObject();
        var tween = Tween.Make(go).MoveTo(Vector3.zero, new Vector3(0, 10, 0)).Duration(1f).Go();
        Assert.Same(tween, Tween.GetAnimation(go));
        tween.Pause();
        Run(0.5f);
        Assert.Equal(0f, go.transform.localPosition.y);
        // Seeking while paused applies the value at once: half of 10 is 5.
        tween.SetNormalizedTime(0.5f);
        Assert.Equal(5f, go.transform.localPosition.y, 3);
        tween.Resume();
        Run(0.2f);
        // Resumed at 0.5 and run for 0.2 s of a 1 s tween, y lands near 7.
        Assert.InRange(go.transform.localPosition.y, 6.5f, 7.5f);
        var second = Tween.Make(go).ScaleTo(Vector3.one * 2).Go();
        // A second tween on the same object runs alongside the first, and GetAnimtions lists both.
        Assert.Equal(2, Tween.GetAnimtions(go).Length);
        Tween.RemoveAllAnimations(go);
        Assert.True(tween.destroyed && second.destroyed);
        Assert.Null(Tween.GetAnimation(go));
        // With this flag, Destroy snaps the target to its end value instead of leaving it where it
        // stopped.
        var snapped = Tween.Make(go).MoveTo(new Vector3(3, 3, 3)).LocateToEndWhenDestroyed(true).Go();
        snapped.Destroy();
        Assert.Equal(new Vector3(3, 3, 3), go.transform.localPosition);
    }

    [Fact]
    public void LoopModesWrapFoldAndClamp()
    {
        var go = new GameObject();
        float loop = 0, clamp = 0;
        int loopEvents = 0, clampEvents = 0, onceEvents = 0, passes = 0;
        Tween.Make(go).ValueTo(0, 1, v => loop = v).Duration(1f).Mode(TweenMode.Loop)
            .AddEvent(0.5f, () => loopEvents++).OnCompleteOnce(n => passes = n).Go();
        Tween.Make(new GameObject()).ValueTo(0, 1, v => clamp = v).Duration(1f).Mode(TweenMode.Clamp)
            .AddEvent(0.5f, () => clampEvents++).Go();
        Tween.Make(new GameObject()).ValueTo(0, 1).Duration(1f).AddEvent(0f, () => onceEvents++).Go();
        // At 1.25 s the Loop tween has wrapped to about 0.25, while Clamp holds at 1.
        Run(1.25f);
        Assert.InRange(loop, 0.2f, 0.3f);
        Assert.Equal(1f, clamp);
        Run(1.5f);
        // By 2.75 s the loop has completed two passes and crossed its 0.5 event three times (0.5,
        // 1.5, 2.5 s). The Clamp and default tweens fire their events once each.
        Assert.Equal(2, passes);
        Assert.Equal(3, loopEvents);
        Assert.Equal(1, clampEvents);
        Assert.Equal(1, onceEvents);
        // The looping tween is still attached to its object after running for 2.75 s.
        Assert.Single(Tween.GetAnimtions(go));
    }

    [Fact]
    public void PingPongFoldsBack()
    {
        var go = new GameObject();
        float v = 0;
        Tween.Make(go).ValueTo(0, 1, x => v = x).Duration(1f).Mode(TweenMode.PingPong).Go();
        // At 1.5 s PingPong has reached 1 and come halfway back down, so the value is near 0.5.
        Run(1.5f);
        Assert.InRange(v, 0.45f, 0.55f);
    }

    [Fact]
    public void GoInverseKeepsTheTimeScale()
    {
        var go = new GameObject();
        int done = 0;
        // GoInverse places the target at the end, x=8, immediately and plays toward the start. At
        // time scale 2 the 1 s tween takes 0.5 s, so 0.56 s is enough to finish.
        Tween.Make(go).MoveTo(Vector3.zero, new Vector3(8, 0, 0)).Duration(1f).TimeScale(2f).OnCompleted(() => done++).GoInverse();
        Assert.Equal(8f, go.transform.localPosition.x);
        Run(0.56f);
        Assert.Equal(1, done);
        Assert.Equal(0f, go.transform.localPosition.x);
    }

    [Fact]
    public void GoInverseLoopFiresEventsEveryPass()
    {
        int events = 0, passes = 0;
        Tween.Make(new GameObject()).ValueTo(0, 1).Duration(1f).Mode(TweenMode.Loop)
            .AddEvent(0.5f, () => events++).OnCompleteOnce(n => passes = n).GoInverse();
        // Played in reverse, the 0.5 event is still crossed once per pass: at 0.5, 1.5 and 2.5 s
        // within 2.75 s, with two passes complete.
        Run(2.75f);
        Assert.Equal(3, events);
        Assert.Equal(2, passes);
    }

    [Fact]
    public void EaseFunctionsReachTheirEnds()
    {
        // 4 * 0.25^3 = 0.0625, and the curve is symmetric about 0.5, giving 1 - 0.0625 = 0.9375 at
        // 0.75.
        Assert.Equal(0.0625f, Tween.EaseFunc.EaseInOutCubic(0.25f), 5);
        Assert.Equal(0.9375f, Tween.EaseFunc.EaseInOutCubic(0.75f), 5);
        Assert.Equal(0.5f, Tween.EaseFunc.EaseInOutCubic(0.5f), 5);
        Assert.InRange(Tween.EaseFunc.EaseInElastic(0.999f), 0.95f, 1.05f);
        Assert.InRange(Tween.EaseFunc.EaseInElastic(0.01f), -0.01f, 0.01f);
        // EaseInOutLinear is not the identity: 0.75 maps to 0.5.
        Assert.Equal(0.5f, Tween.EaseFunc.EaseInOutLinear(0.75f));
    }

    [Fact]
    public void EaseSelectorFindsCodeAndCurves()
    {
        // The long name is assembly/type/method, with + marking the nested EaseFunc class;
        // EaseInQuad gives 0.5^2 = 0.25.
        var byName = new EaseFuncSelector { codeImplements = true, funcLongName = "Assembly-CSharp/UAnimation.Tween+EaseFunc/EaseInQuad" };
        Assert.Equal(0.25f, byName.func(0.5f));
        var unknown = new EaseFuncSelector { codeImplements = true, funcLongName = "Assembly-CSharp/UAnimation.Tween+EaseFunc/Nope" };
        // A method name that cannot be found falls back to the identity.
        Assert.Equal(0.3f, unknown.func(0.3f));
        Directory.CreateDirectory(Resources.folder);
        // Keys at (0,0) and (1,0.5), each with tangent 0.5, make the curve the straight line v =
        // t/2, so 0.5 maps to 0.25.
        File.WriteAllText(Path.Combine(Resources.folder, "half.asset"),
            "{\"curve\":{\"m_Curve\":[{\"m_Time\":0,\"m_Value\":0,\"m_InTangent\":0.5,\"m_OutTangent\":0.5},{\"m_Time\":1,\"m_Value\":0.5,\"m_InTangent\":0.5,\"m_OutTangent\":0.5}]}}");
        var ease = CustomEase.GetEaseFunc("half");
        Assert.Equal(0.25f, ease(0.5f), 3);
        // A curve name with no asset in the folder throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => CustomEase.GetEaseFunc("missing"));
    }

    [Fact]
    public void PresetAssetsPlayAndReportTheLongestCompletion()
    {
        var go = new GameObject();
        var scale = ScriptableObject.CreateInstance<TweenScaleAnimation>();
        scale.from = Vector3.one; scale.to = Vector3.one * 3; scale.duration = 1f;
        var move = ScriptableObject.CreateInstance<TweenMoveAnimation>();
        // The relative move adds 2 to y, starts at 0.8 s and lasts 0.5 s, so it ends at 1.3 s,
        // later than the 1 s scale.
        move.to = new Vector3(0, 2, 0); move.toMode = RelativeMode.Relative; move.duration = 0.5f; move.delay = 0.8f;
        var bunch = new TweenAnimationBunch { onComplete = new UnityEngine.Events.UnityEvent() };
        SetField(bunch, "_animations", new List<TweenAnimationBase> { scale, move });
        var player = go.AddComponent<TweenAnimationPlayer>();
        SetField(player, "_keys", new List<string> { "pop" });
        SetField(player, "_bunches", new List<TweenAnimationBunch> { bunch });
        // Called by hand, as Unity deserialization would call it, so the player picks up the
        // parallel _keys and _bunches lists set above.
        player.OnAfterDeserialize();
        int done = 0;
        player.AddOnCompleteEvent("pop", () => done++);
        player.Play("pop");
        Run(1.02f);
        Assert.True(Vector3.one * 3 == go.transform.localScale);
        // At 1.02 s the scale has finished but the move has not, so the completion has not fired.
        Assert.Equal(0, done);
        Run(0.4f);
        Assert.Equal(2f, go.transform.localPosition.y, 3);
        // The completion fires once, at the end of the longest animation in the bunch.
        Assert.Equal(1, done);
        // the asset played alone once still carried the bunch's completion
        move.Play(go);
        Run(1.4f);
        // Playing the move asset on its own must not raise the bunch's completion.
        Assert.Equal(1, done);
    }

    [Fact]
    public void TweenComponentsPlayOnTheirTarget()
    {
        var go = new GameObject();
        var target = new GameObject("target");
        var image = target.AddComponent<Image>();
        var mover = go.AddComponent<TweenMove>();
        // TweenMove animates the object it is pointed at, not its own, moving it by delta from its
        // start.
        mover.target = target; mover.delta = new Vector3(1, 2, 0); mover.time = 0.5f;
        mover.Play();
        var switcher = target.AddComponent<ImageColorSwitcher>();
        Assert.Equal(Color.white, image.color);
        switcher.time = 0.5f;
        switcher.ToTargetColor();
        Run(0.6f);
        Assert.Equal(new Vector3(1, 2, 0), target.transform.localPosition);
        // The switcher fades from the image's starting white to the color the test expects, gray,
        // within its 0.5 s.
        Assert.Equal(Color.gray, image.color);
    }

    [Fact]
    public void WayPointsMoveFollowsTheCurveInWorldSpace()
    {
        var path = new GameObject("path");
        // The path sits at z=5 and the mover ends at the last point plus that offset, so waypoint
        // positions are local to the path.
        path.transform.position = new Vector3(0, 0, 5);
        var way = path.AddComponent<WayPoints>();
        SetField(way, "_positions", new List<WayPoints.Point>
        {
            new WayPoints.Point { position = Vector3.zero, rightTargent = Vector3.zero },
            new WayPoints.Point { position = new Vector3(5, 0, 0), leftTargent = new Vector3(5, 0, 0), rightTargent = new Vector3(5, 0, 0) },
            new WayPoints.Point { position = new Vector3(10, 0, 0), leftTargent = new Vector3(10, 0, 0) },
        });
        var go = new GameObject();
        Tween.Make(go).WayMove(way).Duration(1f).Go();
        Run(1.1f);
        Assert.Equal(new Vector3(10, 0, 5), go.transform.position);
        // Evaluating below 0 returns the first point.
        Assert.Equal(Vector3.zero, way.beziers.Eval(-0.6f));
    }

    [Fact]
    public void TweenPlayerPlaysItsSettingsAndPresetEvents()
    {
        var go = new GameObject();
        go.AddComponent<Image>().color = Color.black;
        var player = go.AddComponent<TweenPlayer>();
        SetField(player, "_duration", 0.5f);
        var action = new TweenPlayer.TweenActionSerialized { type = typeof(GraphicColorTo) };
        var func = new TweenPlayer.TweenFunc();
        // Builds the action from GraphicColorTo.To with its first parameter set to red, the way
        // the inspector would serialize it.
        func.Set(typeof(GraphicColorTo).GetMethod("To"));
        func.GetParam(0).value = Color.red;
        action.AddFunc(func);
        player.AddAction(action);
        var preset = ScriptableObject.CreateInstance<TweenDataObject>();
        var sender = new TweenEventSender { time = 0.25f };
        SetField(sender, "_eventName", "hit");
        preset.tweenData.AddEventSender(sender);
        var move = new TweenPlayer.TweenActionSerialized { type = typeof(MoveTo) };
        var moveTo = new TweenPlayer.TweenFunc();
        moveTo.Set(typeof(MoveTo).GetMethod("To", new[] { typeof(Vector3) }));
        moveTo.GetParam(0).value = new Vector3(4, 0, 0);
        move.AddFunc(moveTo);
        preset.tweenData.AddAction(move);
        SetField(preset.tweenData, "_ease", new EaseFuncSelector { codeImplements = true, funcLongName = "Assembly-CSharp/UAnimation.Tween+EaseFunc/EaseInQuad" });
        // The preset supplies a move to x=4, a "hit" event at 0.25 and an EaseInQuad ease; Play
        // runs these together with the player's own color action.
        SetField(player, "_tweenInheritedData", preset);
        var heard = new List<string>();
        player.AddEventListener("hit", e => heard.Add(e.eventName));
        player.Play();
        Run(0.25f);
        // At 0.25 s of the 0.5 s duration, the normalized time is 0.5 and EaseInQuad gives 0.25,
        // so x is about 4 * 0.25 = 1.
        Assert.InRange(go.transform.localPosition.x, 0.8f, 1.2f);
        Run(0.35f);
        Assert.Equal(Color.red, go.GetComponent<Image>().color);
        Assert.Equal(new Vector3(4, 0, 0), go.transform.localPosition);
        Assert.Equal(new[] { "hit" }, heard);

        var played = player.tween;
        player.PlayInverse();
        // PlayInverse creates a new tween instead of reversing the old one. The 0.6 s run then
        // covers its 0.5 s, so it ends destroyed.
        Assert.NotSame(played, player.tween);
        Run(0.6f);
        Assert.True(player.tween.destroyed);
    }

    [Fact]
    public void TweenPlayerSyncModeStartsAtTheClockPhase()
    {
        var go = new GameObject();
        var player = go.AddComponent<TweenPlayer>();
        SetField(player, "_duration", 2f);
        SetField(player, "_syncMode", true);
        var action = new TweenPlayer.TweenActionSerialized { type = typeof(MoveTo) };
        var func = new TweenPlayer.TweenFunc();
        func.Set(typeof(MoveTo).GetMethod("To", new[] { typeof(Vector3) }));
        func.GetParam(0).value = new Vector3(2, 0, 0);
        action.AddFunc(func);
        player.AddAction(action);
        Run(1.5f);
        player.Play();
        // In sync mode Play starts at the clock's phase within the duration: after 1.5 s with a 2
        // s duration it begins at 1.5.
        Assert.Equal(1.5f, player.tween.currentTime, 2);
        SetField(player, "_duration", 0f);
        var preset = ScriptableObject.CreateInstance<TweenDataObject>();
        SetField(preset.tweenData, "_duration", 2f);
        SetField(player, "_tweenInheritedData", preset);
        player.Play();
        // With the player's own duration set to zero, the preset's 2 s duration sets the phase,
        // again giving 1.5.
        Assert.Equal(1.5f, player.tween.currentTime, 2);
    }
}
