/*
 * Tests a shared sound player, fed from in-memory clips, for one-shot sounds, a stack of music
 * tracks with counted repeats, the MusicPlayer front end, button and asset-referenced sounds, and
 * two event dispatchers. Each sound test calls SetUpPlayer first, so both loaders resolve names
 * from the clips dictionary. Dispose clears the static loaders and hooks, so a later test never
 * inherits them. Music endings happen only as Run moves time on, and each Run length is chosen
 * around the one-second clip length.
 */
using System.Collections.Generic;
using System.Reflection;
using CynoVik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UISoundAndEventsTests : UITest
{
    /// <summary>
    /// Keyed by the exact name a loader is asked for; SetUpPlayer fills it before any sound is
    /// played.
    /// </summary>
    readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>One-second clips "a", "b", "click" and "other", found by both loaders.</summary>
    SoundPlayer SetUpPlayer()
    {
        // 44100 samples at 44100 Hz on one channel makes every clip one second long, the unit all
        // Run durations below are measured against.
        foreach (var name in new[] { "a", "b", "click", "other" }) clips[name] = AudioClip.Create(name, 44100, 1, 44100, false);
        // An unknown name yields null rather than throwing.
        SoundPlayer.SetLoader(path => clips.TryGetValue(path, out var c) ? c : null);
        // The asynchronous loader calls back at once, so loads finish within the call that starts
        // them.
        SoundPlayer.SetAsyncLoader((path, done) => done(clips.TryGetValue(path, out var c) ? c : null));
        return SoundPlayer.Instance;
    }

    /// <summary>
    /// The loaders and both hooks are static and outlive the test instance, so they are reset
    /// before the base teardown.
    /// </summary>
    public override void Dispose()
    {
        SoundPlayer.SetLoader(null);
        SoundPlayer.SetAsyncLoader(null);
        ButtonSound.overrideFunc = null;
        EventFirer.onEventFire = null;
        base.Dispose();
    }

    [Fact]
    public void PlayerPlaysSoundsAndStacksMusic()
    {
        var player = SetUpPlayer();
        var source = player.source;
        Assert.NotNull(Object.FindObjectOfType<AudioListener>());
        // The second click, made after sound is disabled, must not reach the source, so exactly
        // one one-shot is recorded.
        player.PlaySoundByName("click");
        player.SetSoundEnable(false);
        player.PlaySoundByName("click");
        Assert.Equal(new[] { clips["click"] }, source.playedOneShots);

        player.PlayMusicNow("a");
        // Pushed on top of "a" and not looping: once its one second ends (Run 1.1), the player
        // returns to "a", which loops again.
        player.PlayMusicNow("b", false, 0, true);
        Assert.Equal("b", player.currentMusic);
        Assert.True(player.isPlaying && !source.loop);
        Run(1.1f);
        Assert.Equal("a", player.currentMusic);
        Assert.Same(clips["a"], source.clip);
        Assert.True(player.isPlaying && source.loop);
        // a stop once counted as the music's end and took it off the stack
        player.Stop();
        // After the stop, "a" must still be current.
        Run(0.1f);
        Assert.False(player.isPlaying);
        Assert.Equal("a", player.currentMusic);

        // Disabling music mutes the source instead of clearing it.
        player.SetMusicEnable(false);
        Assert.True(source.mute);
        // Going back from the only track leaves nothing current, while the source keeps the last
        // clip.
        player.MusicBack();
        Assert.Null(player.currentMusic);
        Assert.Same(clips["a"], source.clip);
    }

    [Fact]
    public void LoopedMusicWithACountPlaysThatManyMoreTimesThenGoesBack()
    {
        var player = SetUpPlayer();
        player.PlayMusicNow("a");
        // A count of 2 means two passes after the first, so "b" ends at 3 s: still current at 2.5
        // s, replaced by "a" by 3.5 s.
        player.PlayMusicNow("b", true, 2, true);
        Run(2.5f);
        Assert.Equal("b", player.currentMusic);
        Run(1f);
        Assert.Equal("a", player.currentMusic);
    }

    [Fact]
    public void ResumedCountedMusicStillCountsItsPasses()
    {
        var player = SetUpPlayer();
        player.PlayMusicNow("a");
        player.PlayMusicNow("b", true, 1, true);
        // "other" plays 0–1 s, then "b" resumes for its first pass and one counted repeat (1–3 s),
        // so "a" is current at 3.5 s; a resumed "b" that lost its count would loop and fail the
        // check.
        player.PlayMusicNow("other", false, 0, true);
        Run(3.5f);
        Assert.Equal("a", player.currentMusic);
    }

    [Fact]
    public void MusicPlayerDrivesTheSharedPlayer()
    {
        var player = SetUpPlayer();
        var music = new GameObject("Music").AddComponent<MusicPlayer>();
        // With no current music there is nothing to repeat, so nothing starts.
        music.PlayCurrentMusicByCount(1);
        Assert.False(player.isPlaying);
        music.PlayMusic("b");
        music.PlaySound("click");
        Assert.Equal("b", player.currentMusic);
        // "b" plays with a count of 1, so it is still playing at 1.5 s and over by 2.5 s; with
        // nothing beneath it on the stack, no music is current afterwards.
        music.PlayCurrentMusicByCount(1);
        Run(1.5f);
        Assert.True(player.isPlaying);
        Run(1f);
        Assert.False(player.isPlaying);
        Assert.Null(player.currentMusic);
        music.PlayMusicOnce("a");
        Assert.Same(clips["a"], player.source.clip);
        Assert.Equal(new[] { clips["click"] }, player.source.playedOneShots);
    }

    [Fact]
    public void ButtonAndAssetSoundsPlayThroughThePlayer()
    {
        var player = SetUpPlayer();
        var buttonSound = Make<Button>("Btn", Vector2.zero, new Vector2(50, 50)).gameObject.AddComponent<ButtonSound>();
        buttonSound.soundName = "click";
        // One tick lets the newly added components start before the clicks.
        PlayerLoop.Tick(0.02f);
        var button = buttonSound.GetComponent<Button>();
        button.onClick.Invoke();
        // The override's result is used in place of soundName, giving the "other" one-shot.
        ButtonSound.overrideFunc = b => "other";
        button.onClick.Invoke();
        // With an empty soundName this click plays nothing; the third expected one-shot comes from
        // sound.Play below.
        buttonSound.soundName = "";
        button.onClick.Invoke();

        var cache = ScriptableObject.CreateInstance<AssetGuidCache>();
        cache.Add("g-click", "click");
        cache.OnBeforeSerialize();
        // As Unity does when it loads the cache asset.
        typeof(AssetGuidCache).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cache, null);
        var sound = new GameObject("Sound").AddComponent<Sound>();
        // Only the serialized guid is set; Sound resolves it through the cache to assetPath
        // "click".
        JsonUtility.FromJsonOverwrite("{\"_sound\":{\"_guid\":\"g-click\"}}", sound);
        Assert.Equal("click", sound.assetPath);
        sound.Play();
        Assert.Equal(new[] { clips["click"], clips["other"], clips["click"] }, player.source.playedOneShots);
    }

    [Fact]
    public void FirerRunsEntryCallsThenTheGlobalHook()
    {
        var firer = new GameObject("Firer").AddComponent<EventFirer>();
        var log = new List<string>();
        // The hook gets the firer for local fires and null for FireGlobal, which the prefix
        // records.
        EventFirer.onEventFire = (f, n) => log.Add((f == null ? "global " : "local ") + n);
        var entry = firer.events.EnsureEntry("open");
        entry.onCall = () => log.Add("open");
        firer.Fire("open");
        entry.persistentCalls.AddListener(() => log.Add("persistent"));
        firer.Fire("open");
        firer.Fire("missing");
        EventFirer.FireGlobal("boot");
        // Persistent listeners run before onCall, then the hook. Firing an unknown name still
        // reaches the hook.
        Assert.Equal(new[] { "open", "local open", "persistent", "open", "local open", "local missing", "global boot" }, log);
        // EnsureEntry returns the existing entry, and firing "missing" did not add one, so the
        // count stays 1.
        Assert.Same(entry, firer.events.EnsureEntry("open"));
        Assert.Equal(1, firer.events.Count);
    }

    [Fact]
    public void EnumableEventsInvokeTheEntryOfAnEnumValue()
    {
        var events = new SliderLimit.SliderLimitEvents();
        var log = new List<string>();
        UnityEngine.Events.UnityAction normal = () => log.Add("normal");
        events.EnsureEntry(SliderLimit.EventType.Normal).AddListener(normal);
        events.InvokeEvent(SliderLimit.EventType.Normal);
        // ExceedMax has no entry, so invoking it does nothing.
        events.InvokeEvent(SliderLimit.EventType.ExceedMax);
        events.GetEntry(SliderLimit.EventType.Normal).RemoveListener(normal);
        // After the listener is removed, Normal adds nothing, leaving only the first "normal" in
        // the log.
        events.InvokeEvent(SliderLimit.EventType.Normal);
        Assert.Equal(new[] { "normal" }, log);
        Assert.Equal(typeof(SliderLimit.EventType), events.enumType);
        Assert.True(events.Contains(SliderLimit.EventType.Normal));
        Assert.False(events.Contains(SliderLimit.EventType.ExceedMin));
    }
}
