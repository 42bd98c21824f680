using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Flex = FastTableView.FlexDirection;
using Align = FastTableView.AlignDirection;

public class UIComponentTests : EngineTest
{
    readonly List<string> _log = new List<string>();

    static GameObject Node(string name, Transform parent, Vector2 size)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.sizeDelta = size;
        return go;
    }

    static RectTransform Rt(GameObject go) { return (RectTransform)go.transform; }

    static GameObject Canvas()
    {
        var go = Node("Canvas", null, Vector2.zero);
        go.AddComponent<Canvas>();
        return go;
    }

    // ---- FastTableView ----------------------------------------------------------------------

    /// <summary>A view of 3 x 2.5 items of 100 across the fill, a content anchored to the start edge, and a table logging requests and releases.</summary>
    FastTableView Table(Flex flex, Align align, int count, Dictionary<int, GameObject> shown)
    {
        bool across = flex == Flex.LeftToRight || flex == Flex.RightToLeft;
        var view = Node("view", Canvas().transform, across ? new Vector2(250, 300) : new Vector2(300, 250));
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        var content = Rt(Node("content", view.transform, Vector2.zero));
        content.anchorMin = flex == Flex.TopToBottom ? new Vector2(0, 1) : flex == Flex.RightToLeft ? new Vector2(1, 0) : Vector2.zero;
        content.anchorMax = flex == Flex.BottomToTop ? new Vector2(1, 0) : flex == Flex.LeftToRight ? new Vector2(0, 1) : Vector2.one;
        // the pivot the table gives it, as a scroll view's content has in the scene
        bool start = align == Align.Normal;
        content.pivot = flex == Flex.TopToBottom ? new Vector2(start ? 0 : 1, 1) : flex == Flex.BottomToTop ? new Vector2(start ? 0 : 1, 0)
            : new Vector2(flex == Flex.LeftToRight ? 0 : 1, start ? 0 : 1);
        content.anchoredPosition = Vector2.zero;
        scroll.content = content;
        scroll.horizontal = across;
        scroll.vertical = !across;
        var table = view.AddComponent<FastTableView>();
        SetField(table, "_flexDirection", flex);
        SetField(table, "_alignDirection", align);
        view.SetActive(true);
        table.Setup(new FastTableView.FastTableConfig
        {
            datas = Enumerable.Range(0, count).Select(i => (object)("d" + i)).ToArray(),
            onRequest = (d, i) => { _log.Add("req " + i); var go = Node("item" + i, null, new Vector2(100, 100)); shown[i] = go; return go; },
            onRelease = go => { var i = shown.First(p => p.Value == go).Key; shown.Remove(i); _log.Add("rel " + i); UnityEngine.Object.Destroy(go); },
            onRefresh = (d, i, go) => _log.Add("ref " + i + " " + d),
        });
        PlayerLoop.Tick(0.02f);
        return table;
    }

    [Theory]
    [InlineData(Flex.TopToBottom, Align.Normal, 250, -150)]
    [InlineData(Flex.TopToBottom, Align.Reverse, -250, -150)]
    [InlineData(Flex.BottomToTop, Align.Normal, 250, 150)]
    [InlineData(Flex.BottomToTop, Align.Reverse, -250, 150)]
    [InlineData(Flex.LeftToRight, Align.Normal, 150, 250)]
    [InlineData(Flex.LeftToRight, Align.Reverse, 150, -250)]
    [InlineData(Flex.RightToLeft, Align.Normal, -150, 250)]
    [InlineData(Flex.RightToLeft, Align.Reverse, -150, -250)]
    public void FastTableViewLaysOutEachDirectionAndRequestsOnlyVisibleRows(Flex flex, Align align, float x5, float y5)
    {
        var shown = new Dictionary<int, GameObject>();
        var table = Table(flex, align, 20, shown);
        // three lines of three are in view (the third one half), out of seven
        Assert.Equal(Enumerable.Range(0, 9), shown.Keys.OrderBy(i => i));
        Assert.Equal(new Vector2(x5, y5), Rt(table.GetItemByIndex(5)).anchoredPosition);
        Assert.Equal(700f, flex == Flex.LeftToRight || flex == Flex.RightToLeft ? table.contentNode.rect.width : table.contentNode.rect.height);
        Assert.Equal("d5", table.GetDataByItem(shown[5]));
    }

    [Fact]
    public void FastTableViewScrollsLocatesAndFollowsDataChanges()
    {
        var shown = new Dictionary<int, GameObject>();
        var table = Table(Flex.TopToBottom, Align.Normal, 20, shown);
        _log.Clear();
        table.contentNode.anchoredPosition = new Vector2(0, 150);
        Run(0.06f);
        // lines 1-4 overlap the view 150..400; line 0 goes back, lines 3 and 4 come
        Assert.Equal(Enumerable.Range(3, 12), shown.Keys.OrderBy(i => i));
        Assert.Equal(new[] { "rel 0", "rel 1", "rel 2" }, _log.Where(l => l.StartsWith("rel")).OrderBy(l => l));
        Assert.Equal(Enumerable.Range(9, 6).Select(i => "req " + i), _log.Where(l => l.StartsWith("req")));

        table.LocateTo(6);
        Run(0.06f);
        Assert.Equal(200f, table.contentNode.anchoredPosition.y, 1);
        Assert.Equal(Enumerable.Range(6, 9), shown.Keys.OrderBy(i => i));

        table.OverrideItemSize(6, new Vector2(100, 300));
        Run(0.06f);
        Assert.Equal(900f, table.contentNode.rect.height);
        // line 2 now fills the view alone, its centre 150 below its top at 200
        Assert.Equal(-350f, Rt(shown[6]).anchoredPosition.y);
        Assert.Equal(new[] { 6, 7, 8 }, shown.Keys.OrderBy(i => i));

        table.LocateTo(0);
        Run(0.06f);
        _log.Clear();
        table.UpdateDatas(new object[] { "a", "b", "c", "d", "e" });
        Run(0.06f);
        Assert.Equal(200f, table.contentNode.rect.height);
        Assert.Equal(Enumerable.Range(0, 5), shown.Keys.OrderBy(i => i));
        Assert.Contains("ref 0 a", _log);
        Assert.DoesNotContain("req 0", _log);

        _log.Clear();
        table.AppendDatas(new object[] { "f" });
        table.InsertDatas(0, new object[] { "z" });
        table.UpdateData(3, "C");
        Run(0.06f);
        Assert.Equal(7, table.dataCount);
        Assert.Equal(new[] { "req 5", "req 6" }, _log.Where(l => l.StartsWith("req")));
        Assert.Contains("ref 0 z", _log);
        Assert.Contains("ref 3 C", _log);
        Assert.Equal("f", table.GetDataByItem(shown[6]));
    }

    // ---- dynamic lists ----------------------------------------------------------------------

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DynamicListRequestsAndReleasesRowsAsTheContentScrolls(bool horizontal)
    {
        var view = Node("list", Canvas().transform, new Vector2(200, 200));
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        var content = Rt(Node("content", view.transform, Vector2.zero));
        content.anchorMin = horizontal ? Vector2.zero : new Vector2(0, 1);
        content.anchorMax = horizontal ? new Vector2(0, 1) : Vector2.one;
        content.pivot = new Vector2(0, 1);
        content.anchoredPosition = Vector2.zero;
        HorizontalOrVerticalLayoutGroup group = horizontal ? (HorizontalOrVerticalLayoutGroup)content.gameObject.AddComponent<HorizontalLayoutGroup>() : content.gameObject.AddComponent<VerticalLayoutGroup>();
        group.childForceExpandHeight = group.childForceExpandWidth = false;
        scroll.content = content;
        scroll.viewport = Rt(view);
        scroll.horizontal = horizontal;
        scroll.vertical = !horizontal;
        UIHorizontalOrVerticalDynamicList list = horizontal ? (UIHorizontalOrVerticalDynamicList)view.AddComponent<UIHorizontalDynamicListView>() : view.AddComponent<UIVerticalDynamicListView>();
        view.SetActive(true);

        var live = new Dictionary<int, RectTransform>();
        list.onRequestItem = (d, i) =>
        {
            _log.Add("req " + i);
            var row = Rt(Node("row" + i, null, new Vector2(50, 50)));
            var le = row.gameObject.AddComponent<LayoutElement>();
            le.preferredHeight = le.preferredWidth = 50;
            live[i] = row;
            return row;
        };
        list.onReleaseItem = row => { var i = live.First(p => p.Value == row).Key; live.Remove(i); _log.Add("rel " + i); };
        list.Setup(Enumerable.Range(0, 30).Cast<object>().ToArray(), 10, (a, b) => Equals(a, b));
        Run(0.1f);
        // rows start at the minimum size of 10 and are measured at 50 once built: four fill the
        // view of 200 (the vertical list first sees the bottom, as the empty content reads 0)
        Assert.Equal(Enumerable.Range(0, 4), live.Keys.OrderBy(i => i));
        float size = list.contentSize;
        Assert.Equal(horizontal ? 1100f : 1500f, size);
        Assert.Equal(size, horizontal ? content.rect.width : content.rect.height);
        Assert.Same(live[2], list.IndexOfRenderer(2));

        _log.Clear();
        list.progress = 0.5f;
        Run(0.1f);
        int first = (int)((size - 200) / 2 / 50);
        Assert.Equal(Enumerable.Range(first, 4), live.Keys.OrderBy(i => i));
        Assert.Equal(new[] { first, first + 3 }, new[] { list.renderDataStartIndex, list.renderDataEndIndex });
        Assert.Equal(4, _log.Count(l => l.StartsWith("rel")));
        // the leading spacer stands in for the rows before
        Assert.Equal(first * 50f, horizontal ? list.itemContainer.offsetMin.x : -list.itemContainer.offsetMax.y);

        _log.Clear();
        list.UpdateDatas(Enumerable.Range(0, 30).Select(i => (object)(i == first + 1 ? 99 : i)).ToArray());
        Run(0.06f);
        Assert.Equal(new[] { "rel " + (first + 1), "req " + (first + 1) }, _log);
    }

    // ---- pointer events ---------------------------------------------------------------------

    /// <summary>The mouse as the input module reads it.</summary>
    class TestPointer : BaseInput
    {
        public Vector2 position;
        public bool held, down, up;
        public override Vector2 mousePosition => position;
        public override bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public override bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public override bool GetMouseButton(int button) { return button == 0 && held; }
    }

    TestPointer _pointer;

    /// <summary>A canvas with a raycaster and an event system reading <see cref="_pointer"/>.</summary>
    GameObject PointerCanvas()
    {
        var canvas = Canvas();
        canvas.AddComponent<GraphicRaycaster>();
        var es = new GameObject("EventSystem", typeof(EventSystem));
        var module = es.AddComponent<StandaloneInputModule>();
        _pointer = es.AddComponent<TestPointer>();
        module.inputOverride = _pointer;
        PlayerLoop.Tick(0.02f);
        return canvas;
    }

    /// <summary>Moves the mouse to <paramref name="x"/>, <paramref name="y"/> (from the screen centre), pressing or releasing it, for one frame.</summary>
    void Mouse(float x, float y, bool? press = null)
    {
        _pointer.position = new Vector2(960 + x, 540 + y);
        if (press.HasValue)
        {
            _pointer.down = press.Value;
            _pointer.up = !press.Value;
            _pointer.held = press.Value;
        }
        PlayerLoop.Tick(0.02f);
        _pointer.down = _pointer.up = false;
    }

    void Click(float x, float y) { Mouse(x, y, true); Mouse(x, y, false); }

    static GameObject Panel(string name, Transform parent) { var go = Node(name, parent, new Vector2(200, 200)); go.AddComponent<Image>(); return go; }

    [Fact]
    public void PointerHelpersPassEventsBehindAndRaiseTheirTriggers()
    {
        var canvas = PointerCanvas();
        var bottom = Panel("bottom", canvas.transform);
        var middle = Panel("middle", canvas.transform);
        var front = Panel("front", canvas.transform);
        front.AddComponent<EventPass>();
        var enterExit = front.AddComponent<EnterExitEventTrigger>();
        enterExit.onEnter.AddListener(e => _log.Add("enter"));
        enterExit.onExit.AddListener(e => _log.Add("exit"));
        var downUp = middle.AddComponent<DownUpEventTrigger>();
        downUp.onDown.AddListener(e => _log.Add("middle down"));
        downUp.onUp.AddListener(e => _log.Add("middle up"));
        UnityAction<BaseEventData> middleClick = e => _log.Add("middle click");
        EventTriggerUtil.Add(middle, EventTriggerType.PointerClick, middleClick);
        EventTriggerUtil.Add(bottom, EventTriggerType.PointerClick, e => _log.Add("bottom click"));
        Assert.Same(EventTriggerUtil.EnsureEntry(middle, EventTriggerType.PointerClick), EventTriggerUtil.GetEntry(middle, EventTriggerType.PointerClick));
        Assert.Null(EventTriggerUtil.GetEntry(front, EventTriggerType.PointerClick));

        Mouse(500, 0);
        Mouse(0, 0);
        Click(0, 0);
        // the front panel passes down, up and click to the one object right behind it
        Assert.Equal(new[] { "enter", "middle down", "middle up", "middle click" }, _log);

        _log.Clear();
        SetField(front.GetComponent<EventPass>(), "_passCount", 2);
        EventTriggerUtil.Remove(middle, EventTriggerType.PointerClick, middleClick);
        EventTriggerUtil.Remove(front, EventTriggerType.PointerClick, middleClick);
        Click(0, 0);
        Mouse(500, 0);
        Assert.Equal(new[] { "middle down", "middle up", "bottom click", "exit" }, _log);
    }

    [Fact]
    public void FButtonRaisesTheEventsOfItsSelectionStates()
    {
        var button = Panel("button", PointerCanvas().transform).AddComponent<FButton>();
        var events = new List<FButton.SelectionStateEvent>();
        foreach (FButton.State state in Enum.GetValues(typeof(FButton.State)))
        {
            var e = new FButton.SelectionStateEvent();
            SetField(e, "_state", state);
            SetField(e, "_event", new UnityEvent());
            e.evt.AddListener(() => _log.Add(state.ToString()));
            events.Add(e);
        }
        SetField(button, "_selectionEvents", events);
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);

        Mouse(0, 0);
        Mouse(0, 0, true);
        Mouse(0, 0, false);
        Mouse(500, 0);
        button.interactable = false;
        // once pressed the button is selected, a state with no event of its own
        Assert.Equal(new[] { "Highlighted", "Pressed", "Disabled" }, _log);
        Assert.Equal(1, clicks);
    }

    // ---- card list --------------------------------------------------------------------------

    [Fact]
    public void SpriteCardListFocusesCardsAndEndsADragOnTheNearestOne()
    {
        var view = Panel("cards", PointerCanvas().transform);
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        var content = Rt(Node("content", view.transform, new Vector2(600, 0)));
        content.anchorMin = Vector2.zero;
        content.anchorMax = new Vector2(0, 1);
        content.pivot = new Vector2(0, 0.5f);
        content.anchoredPosition = Vector2.zero;
        for (int i = 0; i < 5; i++) Node("card" + i, content, new Vector2(100, 100));
        scroll.content = content;
        scroll.vertical = false;
        var list = view.AddComponent<UISpriteCardList>();
        view.SetActive(true);
        list.onFocused.AddListener(() => _log.Add("focused " + list.focusedIndex));
        list.onLostFocused.AddListener(() => _log.Add("lost"));

        list.FocusImmediately(2);
        Assert.Equal(-200f, content.anchoredPosition.x, 1);
        // a drag of 130 to the left leaves the list at 330 of 400, nearest to card 3 at 300
        Mouse(0, 0, true);
        Mouse(-20, 0);
        Mouse(-130, 0);
        Assert.Equal(-1, list.focusedIndex);
        Mouse(-130, 0, false);
        Run(list.maxFocusTime);
        Assert.Equal(3, list.focusedIndex);
        Assert.Equal(-300f, content.anchoredPosition.x, 1);
        Assert.Equal(new[] { "focused 2", "lost", "focused 3" }, _log);

        _log.Clear();
        list.AutoFocus(9);
        Run(list.minFocusTime);
        Assert.Equal(-1, list.focusedIndex);
        Run(list.maxFocusTime);
        Assert.Equal(new[] { "lost", "focused 4" }, _log);
        Assert.Equal(-400f, content.anchoredPosition.x, 1);

        list.OverrideChildCount(9);
        list.FocusImmediately(2);
        Assert.Equal(-100f, content.anchoredPosition.x, 1);
    }

    // ---- particles --------------------------------------------------------------------------

    static object Get(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Sets "module.field.subfield" = value on the particle system, enabling the module.</summary>
    static void Set(UIParticleSystem ps, string path, object value)
    {
        var parts = path.Split('.');
        object target = Get(ps, parts[0]);
        if (target is UIParticleSystem.UIParticleSystemModule m) m.enabled = true;
        for (int i = 1; i < parts.Length - 1; i++) target = Get(target, parts[i]);
        SetField(target, parts[parts.Length - 1], value);
    }

    /// <summary>A system with its emitter on; the settings are made before it wakes, as a scene's are.</summary>
    static UIParticleSystem Particles(params (string path, object value)[] settings)
    {
        var go = Node("fx", Canvas().transform, new Vector2(100, 100));
        go.SetActive(false);
        var ps = go.AddComponent<UIParticleSystem>();
        ((UIParticleSystem.UIParticleSystemModule)Get(ps, "_emitter")).enabled = true;
        foreach (var (path, value) in settings) Set(ps, path, value);
        go.SetActive(true);
        return ps;
    }

    static UIParticleSystem.MinMaxCurve Constant(float v) { return new UIParticleSystem.MinMaxCurve(v); }

    static Rect MeshBounds(UIParticleSystem ps, int first = 0, int count = int.MaxValue)
    {
        var xs = ps.canvasRenderer.vertices.Skip(first).Take(count).Select(v => v.position.x).ToArray();
        var ys = ps.canvasRenderer.vertices.Skip(first).Take(count).Select(v => v.position.y).ToArray();
        return Rect.MinMaxRect(xs.Min(), ys.Min(), xs.Max(), ys.Max());
    }

    [Fact]
    public void ParticleSystemEmitsFromItsShapeAndPlaysPausesAndClears()
    {
        var ps = Particles(("_initial._startSpeed", Constant(0)), ("_shape._radius", 20f));
        Run(1.01f);
        // 10 a second, a particle once more than one is due
        Assert.InRange(ps.particleCount, 9, 10);
        int n = ps.particleCount;
        Assert.Equal(4 * n, ps.canvasRenderer.vertices.Count);
        Assert.Equal(6 * n, ps.canvasRenderer.indices.Count);
        for (int i = 0; i < n; i++)
        {
            var quad = MeshBounds(ps, 4 * i, 4);
            Assert.Equal(5f, quad.width, 3);
            Assert.InRange(quad.center.magnitude, 0f, 20.01f);
        }

        ps.Pause();
        float time = ps.time;
        Run(0.5f);
        Assert.Equal(n, ps.particleCount);
        Assert.Equal(time, ps.time);
        ps.Play();
        Run(0.5f);
        Assert.True(ps.time > time + 0.4f);
        Assert.True(ps.particleCount > n);

        ps.Clear();
        PlayerLoop.Tick(0.02f);
        Assert.Equal(0, ps.particleCount);
        Assert.Empty(ps.canvasRenderer.vertices);
    }

    [Fact]
    public void ParticleSystemStopLastsAndANonLoopingEffectEnds()
    {
        var ps = Particles(("_initial._looping", false), ("_initial._duration", 1f), ("_initial._startLiftTime", Constant(0.5f)));
        Run(0.5f);
        Assert.True(ps.isPlaying);
        // emits for one second, stops once its last particle is gone, and stays stopped
        Run(2f);
        Assert.True(ps.isStopped);
        Assert.Equal(0, ps.particleCount);

        var looping = Particles();
        Run(0.5f);
        looping.Stop();
        Run(1f);
        Assert.True(looping.isStopped);
        Assert.False(looping.isPlaying);
    }

    [Fact]
    public void ParticleSystemBurstsFireInTheirCyclesOnly()
    {
        var ps = Particles(("_emitter._rateOverTime", 0), ("_initial._duration", 2f), ("_initial._startLiftTime", Constant(0.5f)));
        var burst = new UIParticleSystem.BurstUnit();
        ((List<UIParticleSystem.BurstUnit>)Get(Get(ps, "_emitter"), "_bursts")).Add(burst);
        PlayerLoop.Tick(0.02f);
        // the default burst: 30 at once (one is carried, as only a count above one emits), again
        // after its interval of one second, in the first loop only
        Assert.Equal(29, ps.particleCount);
        Run(0.6f);
        Assert.Equal(0, ps.particleCount);
        Run(0.5f);
        Assert.Equal(30, ps.particleCount);
        Run(1f);
        Assert.Equal(0, ps.particleCount);
        Run(1f);
        Assert.Equal(0, ps.particleCount);
    }

    [Fact]
    public void ParticleSystemAppliesItsOverLifetimeModulesToTheMesh()
    {
        var size = new UIParticleSystem.MinMaxVector2Curve();
        SetField(size, "_separateAxes", true);
        SetField(size, "_valueX", Constant(0.5f));
        SetField(size, "_valueY", Constant(2f));
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0) }, new[] { new GradientAlphaKey(1, 0) });
        var spin = new UIParticleSystem.MinMaxVector3Curve(90);
        var burst = new UIParticleSystem.BurstUnit();
        SetField(burst, "_min", 2);
        SetField(burst, "_max", 2);
        var ps = Particles(("_emitter._rateOverTime", 0), ("_emitter._bursts", new List<UIParticleSystem.BurstUnit> { burst }),
            ("_initial._startSpeed", Constant(0)), ("_initial._startSize", new UIParticleSystem.MinMaxVector2Curve(10)),
            ("_sizeOverLifeTime._size", size), ("_colorOverLifeTime._minMaxGradient._maxGradient", gradient), ("_rotationOverLifeTime._angularVelocity", spin));
        PlayerLoop.Tick(0.02f);
        // 10 x 10 scaled to 5 x 20, then turned a quarter about z
        Assert.Equal(1, ps.particleCount);
        var quad = MeshBounds(ps);
        Assert.Equal(20f, quad.width, 3);
        Assert.Equal(5f, quad.height, 3);
        Assert.All(ps.canvasRenderer.vertices, v => Assert.Equal(new Color32(255, 0, 0, 255), v.color));

        var sprite = new Sprite();
        typeof(Sprite).GetProperty("rect").SetValue(sprite, new Rect(0, 0, 400, 200));
        ((UIParticleSystem.RenderModule)Get(ps, "_renderer")).sprite = sprite;
        PlayerLoop.Tick(0.02f);
        // the sprite's quad of 4 x 2 units scaled by the size, now turned half a turn
        Assert.Equal(new Vector2(20, 40), MeshBounds(ps).size);
    }
}
