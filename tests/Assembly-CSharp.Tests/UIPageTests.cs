using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class UIPageTests : EngineTest
{
    readonly List<string> _log = new List<string>();
    readonly List<Action> _pending = new List<Action>();

    public UIPageTests()
    {
        const BindingFlags f = BindingFlags.Static | BindingFlags.NonPublic;
        // Saved states are static and keyed by scene name, so one left by an earlier test would
        // restore into the next "Main".
        UIScene.ClearStateSave();
        // Every transition is logged as "from>to"; an empty side means no page, so the first page
        // of a scene logs as ">A".
        UIScene.onGlobalPageTransition = a => _log.Add(a.fromPage + ">" + a.toPage);
        UIScene.onUIAttached = null;
        // The name "loaded" is never what a test sees, because the cache renames each instance
        // after its path.
        UIAssemblyCache.loader = path => Page("loaded", null);
        // Holds each async load until the test releases it.
        UIAssemblyCache.loaderAsync = (path, action, parent) => _pending.Add(() => action.Complete(Page("loaded", parent)));
        ((IDictionary)typeof(UIAssemblyCache).GetField("_cache", f).GetValue(null)).Clear();
        ((IList)typeof(UIAssemblyCache).GetField("_dirtyAssembly", f).GetValue(null)).Clear();
        ((IDictionary)typeof(UISceneManager).GetField("_scenes", f).GetValue(null)).Clear();
    }

    static UIPage Page(string name, Transform parent, UIPage.UnloadStrategy unload = UIPage.UnloadStrategy.Never)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        var page = go.AddComponent<UIPage>();
        // Never is the default so that pages a test walks away from are still there to show again.
        SetField(page, "_unloadStrategy", unload);
        return page;
    }

    /// <summary>Guids for asset paths, as the enabled guid cache asset gives them.</summary>
    static void Guids(params string[] paths)
    {
        var cache = ScriptableObject.CreateInstance<AssetGuidCache>();
        // The guid is "g-" plus the path, which is the form Scene writes into the page collection.
        foreach (var p in paths) cache.Add("g-" + p, p);
        // OnBeforeSerialize followed by OnEnable gives the same lookup a loaded cache asset would
        // have.
        cache.OnBeforeSerialize();
        typeof(AssetGuidCache).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cache, null);
    }

    /// <summary>
    /// A scene object with its pages as children, filled from <paramref name="json"/> before it
    /// wakes, as a loaded scene is; the pages in <paramref name="dynamic"/> load from UI/name.prefab.
    /// </summary>
    static UIScene Scene(string json, string[] pages, params string[] dynamic)
    {
        var go = new GameObject("Main");
        // Kept inactive so that Awake runs only after every field below is filled in.
        go.SetActive(false);
        foreach (var p in pages) Page(p, go.transform);
        var scene = go.AddComponent<UIScene>();
        // The first name in pages becomes the default page. The json that follows can still
        // override it.
        JsonUtility.FromJsonOverwrite("{\"defaultUIPage\":\"" + pages[0] + "\",\"_debugLogOn\":false}", scene);
        JsonUtility.FromJsonOverwrite(json, scene);
        var paths = dynamic.Select(d => "UI/" + d + ".prefab").ToArray();
        Guids(paths);
        var collection = ScriptableObject.CreateInstance<DynamicUIPageCollection>();
        JsonUtility.FromJsonOverwrite("{\"_uiPages\":[" + string.Join(",", paths.Select(p => "{\"_guid\":\"g-" + p + "\"}")) + "]}", collection);
        SetField(scene, "_dynamicLoadPages", new[] { collection });
        go.SetActive(true);
        return scene;
    }

    static UIScene Scene(params string[] pages) { return Scene("{}", pages); }

    /// <summary>The active children of the scene in sibling order.</summary>
    static string Shown(Component scene)
    {
        var t = scene.transform;
        // Only activeSelf counts, so a page that is loaded but hidden does not appear. Order
        // follows siblings, so the last one shown is last.
        return string.Join(",", Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
    }

    static void Frame() { PlayerLoop.Tick(0.02f); }

    [Fact]
    public void PagesGoSingleAdditiveBackBackUntilRemovedAndInGroups()
    {
        var s = Scene("A", "B", "C", "D");
        Frame();
        Assert.Equal("A", Shown(s));
        s.ToPage("B");
        s.ToPageAdditive("C");
        Frame();
        Assert.Equal("B,C", Shown(s));
        Assert.True(s.Back());
        Frame();
        Assert.Equal("B", Shown(s));

        s.ToPage("C");
        s.ToPage("D");
        Assert.True(s.BackUntil("B"));
        Frame();
        Assert.Equal("B", Shown(s));
        s.ToPageAdditive("C");
        s.RemovePage("B");
        Frame();
        Assert.Equal("C", Shown(s));
        // Removing B leaves A in the history. Index -1 counts from the top and 0 is the bottom.
        Assert.Equal(new[] { "C", "A" }, new[] { s.GetPageName(-1), s.GetPageName(0) });

        s.ToPageGroup("D");
        Frame();
        Assert.Equal("D", Shown(s));
        Assert.True(s.Back());
        Frame();
        Assert.Equal("C", Shown(s));
        // An unknown name pops every page and then returns false, which leaves the scene empty;
        // the log shows "C>".
        Assert.False(s.BackUntil("Z"));
        Frame();
        Assert.Equal("", Shown(s));
        Assert.Null(s.currentPageID);
        Assert.False(s.Back());
        // RemovePage logs nothing. Only moves to another page add an entry.
        Assert.Equal(new[] { ">A", "A>B", "B>C", "C>B", "B>C", "C>D", "D>B", "B>C", "D>C", "C>" }, _log);
    }

    [Fact]
    public void AsyncPagesAndGroupsLoadThroughTheLoaderOneAtATime()
    {
        var s = Scene("{}", new[] { "A" }, "X", "Y");
        Frame();
        // A is already open, so the request completes at once while still logging "A>A".
        Assert.True(s.ToPageAsync("A", UIScene.PageMode.Additive).completed);
        var toX = s.ToPageAsync("X", UIScene.PageMode.Replace);
        var toY = s.ToPageGroupAsync("Y");
        Run(0.1f);
        // The group load waits behind X's load, so only one loader call has been made.
        Assert.Single(_pending);
        Assert.Equal("A", Shown(s));

        _pending[0]();
        Run(0.1f);
        Assert.True(toX.completed);
        Assert.Equal("X", ((UIPage)toX.value).name);
        Assert.Equal("X", Shown(s));
        // _pending is never trimmed, so the second entry is Y's load, which starts only after X's
        // has finished.
        Assert.Equal(2, _pending.Count);
        _pending[1]();
        Run(0.1f);
        Assert.True(toY.completed);
        Assert.Equal("Y", Shown(s));
        Assert.Equal("Y", s.currentPage.name);
        s.Back();
        Frame();
        Assert.Equal("A,X", Shown(s));
        Assert.Equal(new[] { ">A", "A>A", "A>X", "X>Y", "Y>X" }, _log);
    }

    [Fact]
    public void StateIsCopiedRestoredAndSavedForTheNextSceneOfTheName()
    {
        var s = Scene("A", "B", "C");
        Frame();
        s.ToPage("B");
        s.ToPageGroup("C");
        var state = s.CopyState();
        s.ToPageGroup("A");
        Frame();
        Assert.Equal("A", Shown(s));
        _log.Clear();
        s.RestoreToState(state);
        Frame();
        Assert.Equal("C", Shown(s));
        s.Back();
        Frame();
        Assert.Equal("B", Shown(s));
        // Restoring counts as a single transition from the current page to the saved top page.
        Assert.Equal(new[] { "A>C", "C>B" }, _log);

        s.saveStateWhenDestroy = true;
        UnityEngine.Object.DestroyImmediate(s.gameObject);
        // Saved under the scene object's name, so the next scene called "Main" picks it up.
        Assert.True(UIScene.HasStateSave("Main"));
        s = Scene("A", "B", "C");
        s.ToPageAdditive("C");
        Frame();
        // The saved B is reopened first, and C is added on top of it.
        Assert.Equal("B,C", Shown(s));
        // The new scene uses up the save.
        Assert.False(UIScene.HasStateSave("Main"));
        s.Back();
        s.Back();
        Frame();
        Assert.Equal("A", Shown(s));
    }

    [Fact]
    public void AReplaceBeforeStartWithNothingSavedOpensThePage()
    {
        var s = Scene("A", "B");
        s.ToPage("B", UIScene.PageMode.Replace);
        Frame();
        // Replace with no page open yet opens B in place of the default page.
        Assert.Equal("B", Shown(s));
    }

    [Fact]
    public void ACopiedStateKeepsItsPagesAfterBack()
    {
        var s = Scene("A", "B", "C", "D");
        Frame();
        s.ToPage("B");
        s.ToPage("C");
        s.ToPage("D");
        var state = s.CopyState();
        s.Back();
        s.Back();
        Frame();
        Assert.Equal("B", Shown(s));
        s.RestoreToState(state);
        Frame();
        // Back on the scene does not change a state copied earlier.
        Assert.Equal("D", Shown(s));
    }

    [Fact]
    public void UIAssembliesShowOnTopLoadingMissingOnesAndHide()
    {
        var s = Scene("{}", new[] { "A", "Panel" }, "Popup");
        var attached = new List<string>();
        // Set after the scene has woken, yet A and Panel are still reported. Child pages therefore
        // attach on the first frame, not in Awake.
        UIScene.onUIAttached = (scene, ui) => attached.Add(scene + ":" + ui.name);
        Frame();
        s.ShowUIAssembly("Popup");
        s.ShowUIAssembly("Panel");
        Frame();
        // A second show moves the assembly to the top, even when it is already a child.
        Assert.Equal("A,Popup,Panel", Shown(s));
        s.HideUIAssembly("Panel");
        // Hiding a name the scene does not have does nothing.
        s.HideUIAssembly("None");
        s.ShowUIAssembly("Popup");
        Frame();
        Assert.Equal("A,Popup", Shown(s));
        // Popup attaches only once, after it loads, although it is shown twice.
        Assert.Equal(new[] { "Main:A", "Main:Panel", "Main:Popup" }, attached);
    }

    [Fact]
    public void CacheLoadsOncePerPathRenamesAndAttachesToSceneOrCanvas()
    {
        int loads = 0;
        UIAssemblyCache.loader = path => { loads++; return Page("loaded", null); };
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var box = UIAssemblyCache.Load("UI/Box.prefab");
        Assert.Same(box, UIAssemblyCache.Load("UI/Box.prefab"));
        Assert.Equal(1, loads);
        // The cache names the instance after its file name without the extension.
        Assert.Equal("Box", box.name);
        // With no scene open, the instance goes under the Canvas.
        Assert.Same(canvas.transform, box.transform.parent);

        var s = Scene("A");
        Frame();
        var req = UIAssemblyCache.LoadAsync("UI/Win.prefab");
        Run(0.1f);
        Assert.False(req.completed);
        _pending[0]();
        Frame();
        // The request completes one frame after the loader reports back, not in the same frame.
        Assert.False(req.completed);
        Frame();
        Assert.True(req.completed);
        var win = (UIAssembly)req.value;
        Assert.Equal("Win", win.name);
        Assert.Same(s, win.attachedScene);
        Assert.True(s.ContainsUI("Win"));
        Assert.True(UIAssemblyCache.LoadAsync("UI/Win.prefab").completed);
        // A cached path completes at once and does not call the loader again.
        Assert.Single(_pending);
    }

    [Fact]
    public void ShowAndHideApplyInLateUpdateWithTheirEventsPreShowWaitAndDelay()
    {
        var ui = new GameObject("Box").AddComponent<UIAssembly>();
        foreach (UIAssembly.UIEventType t in Enum.GetValues(typeof(UIAssembly.UIEventType)))
        {
            var type = t;
            // Substring(2) removes the two-letter prefix from every event name, such as "On" in
            // OnPopup.
            ui.EnsureUIEvent(t).AddListener(() => _log.Add(type.ToString().Substring(2)));
        }
        Frame();
        // An assembly starts hidden, and that first hide fires Disable.
        Assert.False(ui.gameObject.activeSelf);
        ui.Show();
        ui.Hide();
        ui.Show();
        // Show and Hide only take effect in LateUpdate. Show, Hide, Show in one frame therefore
        // ends as a single show.
        Assert.False(ui.gameObject.activeSelf);
        Frame();
        ui.Hide();
        Frame();
        Assert.Equal("Disable ShowBegin Enable ShowEnd HideBegin Disable HideEnd", string.Join(" ", _log));

        _log.Clear();
        UIActionOp held = null;
        // A pre-show that calls Wait holds the show after ShowBegin until Pulse is called.
        ui.onPreShow = op => { held = op; op.Wait(); };
        ui.Show();
        Run(0.1f);
        Assert.Equal("ShowBegin", string.Join(" ", _log));
        held.Pulse();
        Frame();
        Assert.True(ui.gameObject.activeSelf);
        ui.onPreShow = op => op.Cancel();
        ui.Hide();
        Frame();
        ui.Show();
        Frame();
        // A cancelled pre-show leaves the assembly hidden.
        Assert.False(ui.gameObject.activeSelf);

        ui.onPreShow = null;
        ui.Hide();
        ui.Show(0.3f);
        Run(0.2f);
        Assert.False(ui.gameObject.activeSelf);
        Run(0.2f);
        Assert.True(ui.gameObject.activeSelf);
        ui.Wait();
        ui.Hide();
        Run(0.2f);
        // Wait on the assembly holds the pending hide in the same way until Pulse is called.
        Assert.True(ui.gameObject.activeSelf);
        ui.Pulse();
        Frame();
        Assert.False(ui.gameObject.activeSelf);
    }

    [Fact]
    public void PagesUnloadWhenPoppedOrHiddenAsTheirStrategySays()
    {
        var s = Scene("A");
        var pop = Page("Pop", s.transform, UIPage.UnloadStrategy.WhenPop);
        var hide = Page("Hide", s.transform, UIPage.UnloadStrategy.WhenHide);
        var never = Page("Never", s.transform);
        int popups = 0;
        never.EnsureUIEvent(UIAssembly.UIEventType.OnPopup).AddListener(() => popups++);
        Frame();
        s.ToPage("Pop");
        s.ToPage("Never");
        Frame();
        s.Back();
        Frame();
        // Unity's == treats a destroyed object as null. Assert.Null would instead see a live
        // reference.
        Assert.True(pop != null);
        // Popping Never fires its OnPopup, but it is not unloaded.
        Assert.Equal(1, popups);
        s.Back();
        Frame();
        // The WhenPop page is destroyed only once it is popped itself, not when it is covered.
        Assert.True(pop == null);
        s.ToPage("Hide");
        Frame();
        s.ToPage("A");
        Frame();
        Assert.True(hide == null);
        Assert.True(never != null);
    }

    [Fact]
    public void DummyLoadsItsSourceAndForwardsShowAndHide()
    {
        new GameObject("Canvas").AddComponent<Canvas>();
        Guids("UI/Box.prefab");
        var sync = new GameObject("Slot").AddComponent<UIAssemblyDummy>();
        JsonUtility.FromJsonOverwrite("{\"_source\":{\"_guid\":\"g-UI/Box.prefab\"}}", sync);
        sync.Show();
        Frame();
        var box = UIAssemblyCache.Get("UI/Box.prefab");
        Assert.Same(sync.transform, box.transform.parent);
        Assert.True(box.gameObject.activeSelf);
        sync.Hide();
        Frame();
        Assert.False(box.gameObject.activeSelf);

        var async = new GameObject("AsyncSlot").AddComponent<UIAssemblyDummy>();
        Guids("UI/Tip.prefab");
        JsonUtility.FromJsonOverwrite("{\"_asyncMode\":true,\"_source\":{\"_guid\":\"g-UI/Tip.prefab\"}}", async);
        async.Show();
        async.Hide();
        _pending[0]();
        Run(0.1f);
        var tip = UIAssemblyCache.Get("UI/Tip.prefab");
        Assert.False(tip.gameObject.activeSelf);
        // The dummy was hidden again before the load finished. The loaded Tip therefore stays
        // hidden, at the dummy's origin.
        Assert.Equal(Vector3.zero, tip.transform.localPosition);
        async.Show();
        Frame();
        Assert.True(tip.gameObject.activeSelf);
    }

    [Fact]
    public void WrapperTogglesVisibilityWithItsDelays()
    {
        var w = new GameObject("W").AddComponent<UIAssemblyWrapper>();
        w.showDelay = 0.2f;
        w.hideDelay = 0.4f;
        Frame();
        w.AutoChangeVisible();
        Run(0.1f);
        Assert.False(w.gameObject.activeSelf);
        Run(0.2f);
        // The show lands after the 0.2s delay, somewhere between 0.1s and 0.3s.
        Assert.True(w.gameObject.activeSelf);
        w.AutoChangeVisible();
        Run(0.3f);
        Assert.True(w.gameObject.activeSelf);
        Run(0.2f);
        // The hide lands after the 0.4s delay, somewhere between 0.3s and 0.5s.
        Assert.False(w.gameObject.activeSelf);
    }

    [Fact]
    public void FailedAsyncLoadCompletesWithNothing()
    {
        UIAssemblyCache.loaderAsync = (path, action, parent) => action.Complete(null);
        var req = UIAssemblyCache.LoadAsync("UI/None.prefab", null);
        Run(0.1f);
        Assert.True(req.completed);
        Assert.Null(req.value);
    }

    [Fact]
    public void TransitionEventsFireOnEveryPageTransition()
    {
        var go = new GameObject("Main");
        go.SetActive(false);
        Page("A", go.transform);
        Page("B", go.transform);
        var watcher = new GameObject("Watcher");
        watcher.transform.SetParent(go.transform, false);
        var events = watcher.AddComponent<UIPageTransitionEvent>();
        var entries = new List<UIPageTransitionEvent.Event>
        {
            new UIPageTransitionEvent.Event { fromPage = "", toPage = "B", onTransition = new UnityEvent() },
            new UIPageTransitionEvent.Event { fromPage = "B", toPage = "", onTransition = new UnityEvent() },
        };
        entries[0].onTransition.AddListener(() => _log.Add("to B"));
        entries[1].onTransition.AddListener(() => _log.Add("from B"));
        SetField(events, "_transitionEvents", entries);
        var s = go.AddComponent<UIScene>();
        s.defaultUIPage = "A";
        go.SetActive(true);
        Frame();
        s.ToPage("B");
        s.ToPage("A");
        UnityEngine.Object.DestroyImmediate(watcher);
        s.ToPage("B");
        // The global hook is called before the component's events. Once the watcher is destroyed,
        // nothing more is logged from it.
        Assert.Equal(new[] { ">A", "A>B", "to B", "B>A", "from B", "A>B" }, _log);
    }

    [Fact]
    public void SerializedCacheCapacityDestroysHiddenAutoPagesAndKeepsShownOnes()
    {
        // Auto is the strategy that lets the capacity limit destroy a hidden page.
        UIAssemblyCache.loader = path => Page("loaded", null, UIPage.UnloadStrategy.Auto);
        var s = Scene("{\"_uiCache\":{\"_capacity\":1}}", new[] { "A" }, "X", "Y", "Z");
        Frame();
        s.ToPage("X");
        Frame();
        var x = s.GetPage("X");
        s.Back();
        Frame();
        s.ToPageAdditive("Y");
        var y = s.GetPage("Y");
        s.ToPage("Z");
        Frame();
        // X was hidden when Z loaded past the capacity of one. Y was still in use at that point
        // and is kept.
        Assert.True(x == null);
        Assert.True(y != null);
        Assert.Equal("A,Z", Shown(s));
    }
}
