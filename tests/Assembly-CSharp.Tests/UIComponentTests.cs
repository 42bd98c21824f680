/*
 * Builds UI object trees in code, sets private serialized fields through SetField (often while the
 * object is inactive so the values are in place when it wakes), then ticks PlayerLoop and checks
 * transforms, logged callbacks and canvas renderer meshes. State shared across helpers is the _log
 * list, which request, release, refresh and event listeners append to and tests clear between
 * phases, and _tableConfig, kept from the last Table call so a test can pass it to Setup again.
 * Pointer tests move the mouse in screen pixels offset from the centre of the 1920 x 1080 screen
 * the constructor sets, one frame per move. Particle tests reach nested private module fields by a
 * dotted path walked with reflection.
 */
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

/// <summary>
/// The UI components of 001 under a canvas, driven by ticking the player loop; pointer input comes
/// through the event system from Input.
/// </summary>
public class UIComponentTests : EngineTest
{
    /// <summary>
    /// Callback calls in order, such as "req 3", "rel 0" or "ref 0 a"; tests compare it, or a
    /// filtered view of it, with an expected sequence, so each phase clears it first.
    /// </summary>
    readonly List<string> _log = new List<string>();
    /// <summary>
    /// The config from the last Table call, kept so a test can hand the same 20 items back to Setup
    /// and see earlier size overrides dropped.
    /// </summary>
    FastTableView.FastTableConfig _tableConfig;

    public UIComponentTests()
    {
        // Mouse offsets its positions from this screen's centre, (960, 540); the scaling test
        // replaces both values with its own.
        Screen.width = 1920;
        Screen.height = 1080;
    }

    /// <summary>
    /// Makes a GameObject with a RectTransform of the given size; a null parent leaves it at the
    /// root, as the items handed to the lists are.
    /// </summary>
    static GameObject Node(string name, Transform parent, Vector2 size)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        // With false the local values are kept, so the size and position are relative to the new
        // parent rather than adjusted to hold the world position.
        if (parent != null) rt.SetParent(parent, false);
        rt.sizeDelta = size;
        return go;
    }

    static RectTransform Rt(GameObject go) { return (RectTransform)go.transform; }

    /// <summary>
    /// Root object with only a Canvas; PointerCanvas adds a raycaster for the tests that need
    /// input.
    /// </summary>
    static GameObject Canvas()
    {
        var go = Node("Canvas", null, Vector2.zero);
        go.AddComponent<Canvas>();
        return go;
    }

    // ---- FastTableView ----------------------------------------------------------------------

    /// <summary>A view of 3 x 2.5 items of 100 across the fill, a content anchored to the start edge (longer across the fill by <paramref name="wider"/>), and a table logging requests and releases.</summary>
    FastTableView Table(Flex flex, Align align, int count, Dictionary<int, GameObject> shown, float wider = 0)
    {
        // For a horizontal fill, lines are columns: the view is 250 x 300, which is 2.5 columns of
        // 100 and 3 items a column. For a vertical fill it is 300 x 250, 3 items a line and 2.5
        // lines.
        bool across = flex == Flex.LeftToRight || flex == Flex.RightToLeft;
        var view = Node("view", Canvas().transform, across ? new Vector2(250, 300) : new Vector2(300, 250));
        // Inactive while the scroll rect, the table and its private direction fields are set, so
        // the table reads them when it wakes at the SetActive(true) below.
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        // Zero along the fill (the table sets that length) and, across it, the view's size plus
        // wider.
        var content = Rt(Node("content", view.transform, across ? new Vector2(0, wider) : new Vector2(wider, 0)));
        // Anchors pin the content to the fill's start edge: the top for TopToBottom, the right for
        // RightToLeft, otherwise the bottom or left. Together with anchorMax each pair stretches
        // the content across the fill.
        content.anchorMin = flex == Flex.TopToBottom ? new Vector2(0, 1) : flex == Flex.RightToLeft ? new Vector2(1, 0) : Vector2.zero;
        content.anchorMax = flex == Flex.BottomToTop ? new Vector2(1, 0) : flex == Flex.LeftToRight ? new Vector2(0, 1) : Vector2.one;
        // the pivot the table gives it, as a scroll view's content has in the scene
        bool start = align == Align.Normal;
        // Pivot in the corner where item 0 sits: left for Normal and right for Reverse on vertical
        // fills; bottom for Normal and top for Reverse on horizontal ones.
        content.pivot = flex == Flex.TopToBottom ? new Vector2(start ? 0 : 1, 1) : flex == Flex.BottomToTop ? new Vector2(start ? 0 : 1, 0)
            : new Vector2(flex == Flex.LeftToRight ? 0 : 1, start ? 0 : 1);
        // set last, as a scene stores it (the stand-in keeps the local position when anchors change)
        content.anchoredPosition = Vector2.zero;
        // Scrolling is enabled only along the fill axis.
        scroll.content = content;
        scroll.horizontal = across;
        scroll.vertical = !across;
        var table = view.AddComponent<FastTableView>();
        SetField(table, "_flexDirection", flex);
        SetField(table, "_alignDirection", align);
        view.SetActive(true);
        // Each request makes a 100 x 100 item at the root and records it by index in shown; a
        // release finds the index by object, so it only works on items a request returned.
        table.Setup(_tableConfig = new FastTableView.FastTableConfig
        {
            datas = Enumerable.Range(0, count).Select(i => (object)("d" + i)).ToArray(),
            onRequest = (d, i) => { _log.Add("req " + i); var go = Node("item" + i, null, new Vector2(100, 100)); shown[i] = go; return go; },
            onRelease = go => { var i = shown.First(p => p.Value == go).Key; shown.Remove(i); _log.Add("rel " + i); UnityEngine.Object.Destroy(go); },
            onRefresh = (d, i, go) => _log.Add("ref " + i + " " + d),
        });
        // One frame lets the table lay out and request its first visible items before the test
        // looks.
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
        // 20 items at 3 a line make ceil(20 / 3) = 7 lines of 100, so the content is 700 long
        // along the fill.
        var table = Table(flex, align, 20, shown);
        // three lines of three are in view (the third one half), out of seven
        Assert.Equal(Enumerable.Range(0, 9), shown.Keys.OrderBy(i => i));
        Assert.Equal(new Vector2(x5, y5), Rt(table.GetItemByIndex(5)).anchoredPosition);
        Assert.Equal(700f, flex == Flex.LeftToRight || flex == Flex.RightToLeft ? table.contentNode.rect.width : table.contentNode.rect.height);
        // GetDataByItem maps a shown GameObject back to the data it was requested for.
        Assert.Equal("d5", table.GetDataByItem(shown[5]));
    }

    /// <summary>The start across a left-to-right fill was once measured from the opposite edge.</summary>
    [Theory]
    [InlineData(Align.Normal)]
    [InlineData(Align.Reverse)]
    public void FastTableViewLeftToRightShowsTheItemsAtTheStartEdgeOfATallerContent(Align align)
    {
        var shown = new Dictionary<int, GameObject>();
        // 300 more across the fill makes the content 600 tall, so each column holds six items
        // while the view shows only the first 300.
        Table(Flex.LeftToRight, align, 40, shown, 300);
        // six items a column, the three at the start edge in view, in the first three columns
        Assert.Equal(new[] { 0, 1, 2, 6, 7, 8, 12, 13, 14 }, shown.Keys.OrderBy(i => i));
    }

    [Fact]
    public void FastTableViewScrollsLocatesAndFollowsDataChanges()
    {
        var shown = new Dictionary<int, GameObject>();
        // After setup items 0..8 are live; clearing the log leaves only the calls the scroll
        // causes.
        var table = Table(Flex.TopToBottom, Align.Normal, 20, shown);
        _log.Clear();
        // A top-anchored content moved up by 150 shows its range 150..400.
        table.contentNode.anchoredPosition = new Vector2(0, 150);
        Run(0.06f);
        // lines 1-4 overlap the view 150..400; line 0 goes back, lines 3 and 4 come
        Assert.Equal(Enumerable.Range(3, 12), shown.Keys.OrderBy(i => i));
        // Releases are sorted because their order within a frame is not checked; requests, at the
        // next line, must arrive in index order.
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
        // Five items take two lines, 200 long. Items 0..4 are already live, so they are refreshed
        // with the new data rather than requested again.
        table.UpdateDatas(new object[] { "a", "b", "c", "d", "e" });
        Run(0.06f);
        Assert.Equal(200f, table.contentNode.rect.height);
        Assert.Equal(Enumerable.Range(0, 5), shown.Keys.OrderBy(i => i));
        Assert.Contains("ref 0 a", _log);
        Assert.DoesNotContain("req 0", _log);

        _log.Clear();
        // Append then insert at 0 gives z, a, b, c, d, e, f, and UpdateData(3) replaces c at its
        // shifted index. Slots 5 and 6 are the only new ones, so only they are requested; the
        // others are refreshed.
        table.AppendDatas(new object[] { "f" });
        table.InsertDatas(0, new object[] { "z" });
        table.UpdateData(3, "C");
        Run(0.06f);
        Assert.Equal(7, table.dataCount);
        Assert.Equal(new[] { "req 5", "req 6" }, _log.Where(l => l.StartsWith("req")));
        Assert.Contains("ref 0 z", _log);
        Assert.Contains("ref 3 C", _log);
        // Index 6 holds "f" because the insert at 0 moved the appended item from 5 to 6.
        Assert.Equal("f", table.GetDataByItem(shown[6]));

        // a new setup drops the old data's size overrides
        table.OverrideItemSize(0, new Vector2(100, 300));
        // Setup with the 20-item config sizes every line at 100 again, so the length is back to
        // 700 despite the override set just before.
        table.Setup(_tableConfig);
        Run(0.06f);
        Assert.Equal(700f, table.contentNode.rect.height);
    }

    // ---- dynamic lists ----------------------------------------------------------------------

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DynamicListRequestsAndReleasesRowsAsTheContentScrolls(bool horizontal)
    {
        // A 200 x 200 view, which holds four rows of 50 at a time.
        var view = Node("list", Canvas().transform, new Vector2(200, 200));
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        // The content starts with zero size; the layout group and the list give it one.
        var content = Rt(Node("content", view.transform, Vector2.zero));
        content.anchorMin = horizontal ? Vector2.zero : new Vector2(0, 1);
        content.anchorMax = horizontal ? new Vector2(0, 1) : Vector2.one;
        content.pivot = new Vector2(0, 1);
        content.anchoredPosition = Vector2.zero;
        // The group stacks the rows; with force-expand off each row keeps its preferred size of
        // 50.
        HorizontalOrVerticalLayoutGroup group = horizontal ? (HorizontalOrVerticalLayoutGroup)content.gameObject.AddComponent<HorizontalLayoutGroup>() : content.gameObject.AddComponent<VerticalLayoutGroup>();
        group.childForceExpandHeight = group.childForceExpandWidth = false;
        scroll.content = content;
        // The view itself is the viewport, so visibility is measured against its 200 x 200 rect.
        scroll.viewport = Rt(view);
        scroll.horizontal = horizontal;
        scroll.vertical = !horizontal;
        // Added while the view is inactive, so the list wakes with the scroll rect already set up.
        UIHorizontalOrVerticalDynamicList list = horizontal ? (UIHorizontalOrVerticalDynamicList)view.AddComponent<UIHorizontalDynamicListView>() : view.AddComponent<UIVerticalDynamicListView>();
        view.SetActive(true);

        var live = new Dictionary<int, RectTransform>();
        // Each request builds a fresh 50 x 50 row whose LayoutElement has the group size it at 50,
        // and records it in live by index.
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
        // 30 items, 10 as the size of rows not yet measured (see the comment below), and the
        // equality the list uses in UpdateDatas to tell which items changed.
        list.Setup(Enumerable.Range(0, 30).Cast<object>().ToArray(), 10, (a, b) => Equals(a, b));
        Run(0.1f);
        // rows start at the minimum size of 10 and are measured at 50 once built: four fill the
        // view of 200 (the vertical list first sees the bottom, as the empty content reads 0)
        Assert.Equal(Enumerable.Range(0, 4), live.Keys.OrderBy(i => i));
        // The vertical total, 1500, equals 30 rows of 50.
        float size = list.contentSize;
        Assert.Equal(horizontal ? 1100f : 1500f, size);
        Assert.Equal(size, horizontal ? content.rect.width : content.rect.height);
        Assert.Same(live[2], list.IndexOfRenderer(2));

        _log.Clear();
        // 0.5 scrolls to the middle of the scrollable range, size - 200.
        list.progress = 0.5f;
        Run(0.1f);
        // Vertically (1500 - 200) / 2 / 50 = 13, so rows 13..16 are live; horizontally (1100 -
        // 200) / 2 / 50 = 9.
        int first = (int)((size - 200) / 2 / 50);
        Assert.Equal(Enumerable.Range(first, 4), live.Keys.OrderBy(i => i));
        Assert.Equal(new[] { first, first + 3 }, new[] { list.renderDataStartIndex, list.renderDataEndIndex });
        // None of the four rows live before the scroll overlaps the new range, so all four are
        // released.
        Assert.Equal(4, _log.Count(l => l.StartsWith("rel")));
        // the leading spacer stands in for the rows before
        Assert.Equal(first * 50f, horizontal ? list.itemContainer.offsetMin.x : -list.itemContainer.offsetMax.y);

        _log.Clear();
        // Only the item at first + 1 differs under the comparer, so that row alone is released and
        // then requested again, in that order.
        list.UpdateDatas(Enumerable.Range(0, 30).Select(i => (object)(i == first + 1 ? 99 : i)).ToArray());
        Run(0.06f);
        Assert.Equal(new[] { "rel " + (first + 1), "req " + (first + 1) }, _log);
    }

    // ---- pointer events ---------------------------------------------------------------------

    /// <summary>A canvas with a raycaster and an event system reading the mouse from Input.</summary>
    GameObject PointerCanvas()
    {
        // The raycaster lets this canvas's Images take raycasts; the tick lets the event system
        // and input module start before the first mouse frame.
        var canvas = Canvas();
        canvas.AddComponent<GraphicRaycaster>();
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        PlayerLoop.Tick(0.02f);
        return canvas;
    }

    /// <summary>Moves the mouse to <paramref name="x"/>, <paramref name="y"/> (from the screen centre), pressing or releasing it, for one frame.</summary>
    void Mouse(float x, float y, bool? press = null)
    {
        // Panels are 200 x 200, so offsets within 100 of the centre hit them and 500 misses.
        Input.mousePosition = new Vector2(960 + x, 540 + y);
        // With no press value the button keeps its state, so a move with the button held drags.
        if (press.HasValue) Input.SetMouseButton(0, press.Value);
        PlayerLoop.Tick(0.02f);
    }

    /// <summary>
    /// Press and release at one point over two frames, which gives down, up and click on the object
    /// hit.
    /// </summary>
    void Click(float x, float y) { Mouse(x, y, true); Mouse(x, y, false); }

    /// <summary>
    /// A 200 x 200 Image, so it takes raycasts.
    /// </summary>
    static GameObject Panel(string name, Transform parent) { var go = Node(name, parent, new Vector2(200, 200)); go.AddComponent<Image>(); return go; }

    [Fact]
    public void PointerHelpersPassEventsBehindAndRaiseTheirTriggers()
    {
        var canvas = PointerCanvas();
        // Siblings draw in order, so front, added last, is on top and is hit first.
        var bottom = Panel("bottom", canvas.transform);
        var middle = Panel("middle", canvas.transform);
        var front = Panel("front", canvas.transform);
        // front handles enter and exit itself but has no down, up or click handlers; EventPass
        // forwards those to the objects behind it.
        front.AddComponent<EventPass>();
        var enterExit = front.AddComponent<EnterExitEventTrigger>();
        enterExit.onEnter.AddListener(e => _log.Add("enter"));
        enterExit.onExit.AddListener(e => _log.Add("exit"));
        var downUp = middle.AddComponent<DownUpEventTrigger>();
        downUp.onDown.AddListener(e => _log.Add("middle down"));
        downUp.onUp.AddListener(e => _log.Add("middle up"));
        UnityAction<BaseEventData> middleClick = e => _log.Add("middle click");
        // The delegate is kept in a variable so the same instance can be given to Remove later.
        EventTriggerUtil.Add(middle, EventTriggerType.PointerClick, middleClick);
        EventTriggerUtil.Add(bottom, EventTriggerType.PointerClick, e => _log.Add("bottom click"));
        // EnsureEntry returns the PointerClick entry Add created instead of a second one, and
        // GetEntry finds the same entry.
        Assert.Same(EventTriggerUtil.EnsureEntry(middle, EventTriggerType.PointerClick), EventTriggerUtil.GetEntry(middle, EventTriggerType.PointerClick));
        // front has no click entry, and GetEntry returns null without creating one.
        Assert.Null(EventTriggerUtil.GetEntry(front, EventTriggerType.PointerClick));

        // Starting outside makes the move to the centre an enter.
        Mouse(500, 0);
        Mouse(0, 0);
        Click(0, 0);
        // the front panel passes down, up and click to the one object right behind it
        Assert.Equal(new[] { "enter", "middle down", "middle up", "middle click" }, _log);

        _log.Clear();
        // With _passCount 2 the events go to both objects behind front, middle and then bottom.
        SetField(front.GetComponent<EventPass>(), "_passCount", 2);
        EventTriggerUtil.Remove(middle, EventTriggerType.PointerClick, middleClick);
        // front never had this entry; removing it from front must change nothing and not throw.
        EventTriggerUtil.Remove(front, EventTriggerType.PointerClick, middleClick);
        Click(0, 0);
        Mouse(500, 0);
        // middle still logs down and up through its DownUpEventTrigger, but its click listener is
        // gone, so only bottom logs a click; moving out gives exit.
        Assert.Equal(new[] { "middle down", "middle up", "bottom click", "exit" }, _log);
    }

    [Fact]
    public void FButtonRaisesTheEventsOfItsSelectionStates()
    {
        var button = Panel("button", PointerCanvas().transform).AddComponent<FButton>();
        var events = new List<FButton.SelectionStateEvent>();
        // One event per State value, each logging its state's name, put in the private list before
        // any pointer input.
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

        // Hover, press, release, move away, then disable.
        Mouse(0, 0);
        Mouse(0, 0, true);
        Mouse(0, 0, false);
        Mouse(500, 0);
        button.interactable = false;
        // once pressed the button is selected, a state with no event of its own
        Assert.Equal(new[] { "Highlighted", "Pressed", "Disabled" }, _log);
        // Exactly one onClick for the one press and release over the button.
        Assert.Equal(1, clicks);
    }

    // ---- card list --------------------------------------------------------------------------

    [Fact]
    public void SpriteCardListFocusesCardsAndEndsADragOnTheNearestOne()
    {
        var view = Panel("cards", PointerCanvas().transform);
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        // Content 600 wide, anchored left, holding five cards of 100; the view is 200 wide, so the
        // scroll range is 400.
        var content = Rt(Node("content", view.transform, new Vector2(600, 0)));
        content.anchorMin = Vector2.zero;
        content.anchorMax = new Vector2(0, 1);
        content.pivot = new Vector2(0, 0.5f);
        content.anchoredPosition = Vector2.zero;
        // The cards are children of the content but not laid out; the list places the content by
        // card index.
        for (int i = 0; i < 5; i++) Node("card" + i, content, new Vector2(100, 100));
        scroll.content = content;
        scroll.vertical = false;
        var list = view.AddComponent<UISpriteCardList>();
        view.SetActive(true);
        list.onFocused.AddListener(() => _log.Add("focused " + list.focusedIndex));
        list.onLostFocused.AddListener(() => _log.Add("lost"));

        // FocusImmediately jumps without animation: five cards over a range of 400 are 100 apart,
        // so card 2 is 200 to the left.
        list.FocusImmediately(2);
        Assert.Equal(-200f, content.anchoredPosition.x, 1);
        // a drag of 130 to the left leaves the list at 330 of 400, nearest to card 3 at 300
        Mouse(0, 0, true);
        // Two moves with the button held, ending 130 left of the press point; focus is dropped
        // while dragging, hence -1.
        Mouse(-20, 0);
        Mouse(-130, 0);
        Assert.Equal(-1, list.focusedIndex);
        Mouse(-130, 0, false);
        // After release the list moves to the nearest card within maxFocusTime.
        Run(list.maxFocusTime);
        Assert.Equal(3, list.focusedIndex);
        Assert.Equal(-300f, content.anchoredPosition.x, 1);
        Assert.Equal(new[] { "focused 2", "lost", "focused 3" }, _log);

        _log.Clear();
        // AutoFocus(9) with five cards ends on the last, index 4, at the end of the range, 400.
        list.AutoFocus(9);
        // Within minFocusTime the move is still under way, so no card is focused yet.
        Run(list.minFocusTime);
        Assert.Equal(-1, list.focusedIndex);
        Run(list.maxFocusTime);
        Assert.Equal(new[] { "lost", "focused 4" }, _log);
        Assert.Equal(-400f, content.anchoredPosition.x, 1);

        // With a count of 9 over the same 400 the step is 400 / (9 - 1) = 50, so card 2 lands at
        // 100.
        list.OverrideChildCount(9);
        list.FocusImmediately(2);
        Assert.Equal(-100f, content.anchoredPosition.x, 1);
    }

    // ---- particles --------------------------------------------------------------------------

    static object Get(object target, string field)
    {
        // Walks up the type chain because DeclaredOnly finds a field only on the type that
        // declares it, so fields of base classes are reached one level at a time.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        // Thrown when no type in the chain declares the field, naming the runtime type.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Sets "module.field.subfield" = value on the particle system, enabling the module.</summary>
    static void Set(UIParticleSystem ps, string path, object value)
    {
        // For "_colorOverLifeTime._minMaxGradient._maxGradient" the first part is a field of the
        // system, the middle parts are read in turn, and the last is set on the object reached.
        var parts = path.Split('.');
        object target = Get(ps, parts[0]);
        // Setting anything in a module turns the module on, so the setting takes effect.
        if (target is UIParticleSystem.UIParticleSystemModule m) m.enabled = true;
        // Each middle part must hold a reference-type object, as the final write goes to the
        // object Get returned.
        for (int i = 1; i < parts.Length - 1; i++) target = Get(target, parts[i]);
        SetField(target, parts[parts.Length - 1], value);
    }

    /// <summary>A system with its emitter on; the settings are made before it wakes, as a scene's are.</summary>
    static UIParticleSystem Particles(params (string path, object value)[] settings)
    {
        // Inactive while configured, so the settings are in place when the system wakes.
        var go = Node("fx", Canvas().transform, new Vector2(100, 100));
        go.SetActive(false);
        // The emitter is turned on here because Set only turns on the module named in its path,
        // and tests that set only _initial still need emission.
        var ps = go.AddComponent<UIParticleSystem>();
        ((UIParticleSystem.UIParticleSystemModule)Get(ps, "_emitter")).enabled = true;
        foreach (var (path, value) in settings) Set(ps, path, value);
        go.SetActive(true);
        return ps;
    }

    /// <summary>
    /// A curve with the same value at every point.
    /// </summary>
    static UIParticleSystem.MinMaxCurve Constant(float v) { return new UIParticleSystem.MinMaxCurve(v); }

    /// <summary>
    /// Bounds of the canvas renderer's vertex positions, optionally of a slice; each particle is a
    /// quad of four vertices, so (4 * i, 4) is particle i.
    /// </summary>
    static Rect MeshBounds(UIParticleSystem ps, int first = 0, int count = int.MaxValue)
    {
        var xs = ps.canvasRenderer.vertices.Skip(first).Take(count).Select(v => v.position.x).ToArray();
        var ys = ps.canvasRenderer.vertices.Skip(first).Take(count).Select(v => v.position.y).ToArray();
        // Min and Max throw on an empty sequence, so this is only called while particles exist.
        return Rect.MinMaxRect(xs.Min(), ys.Min(), xs.Max(), ys.Max());
    }

    [Fact]
    public void ParticleSystemEmitsFromItsShapeAndPlaysPausesAndClears()
    {
        // Speed 0 keeps particles where they spawned, inside the shape's radius of 20.
        var ps = Particles(("_initial._startSpeed", Constant(0)), ("_shape._radius", 20f));
        Run(1.01f);
        // 10 a second, a particle once more than one is due
        Assert.InRange(ps.particleCount, 9, 10);
        int n = ps.particleCount;
        // Four vertices and six indices (two triangles) per particle quad.
        Assert.Equal(4 * n, ps.canvasRenderer.vertices.Count);
        Assert.Equal(6 * n, ps.canvasRenderer.indices.Count);
        for (int i = 0; i < n; i++)
        {
            var quad = MeshBounds(ps, 4 * i, 4);
            // The default start size makes every quad 5 wide.
            Assert.Equal(5f, quad.width, 3);
            // Each quad's centre lies within the radius of 20, with a small tolerance.
            Assert.InRange(quad.center.magnitude, 0f, 20.01f);
        }

        ps.Pause();
        // While paused neither time nor the particle count moves over 0.5 s.
        float time = ps.time;
        Run(0.5f);
        Assert.Equal(n, ps.particleCount);
        Assert.Equal(time, ps.time);
        ps.Play();
        Run(0.5f);
        // After Play, time goes on by nearly the whole 0.5 s and emission resumes.
        Assert.True(ps.time > time + 0.4f);
        Assert.True(ps.particleCount > n);

        ps.Clear();
        // Clear empties the particles; one frame rebuilds the mesh with no vertices.
        PlayerLoop.Tick(0.02f);
        Assert.Equal(0, ps.particleCount);
        Assert.Empty(ps.canvasRenderer.vertices);
    }

    [Fact]
    public void ParticleSystemStopLastsAndANonLoopingEffectEnds()
    {
        // One second of emission with a 0.5 s lifetime: the last particle is gone by about 1.5 s,
        // well before the 2.5 s run.
        var ps = Particles(("_initial._looping", false), ("_initial._duration", 1f), ("_initial._startLiftTime", Constant(0.5f)));
        Run(0.5f);
        Assert.True(ps.isPlaying);
        // emits for one second, stops once its last particle is gone, and stays stopped
        Run(2f);
        Assert.True(ps.isStopped);
        Assert.Equal(0, ps.particleCount);

        // 1000 a second for 0.6 s makes about 600 particles, under the cap of 1000.
        var looping = Particles(("_initial._maxParticles", 1000), ("_emitter._rateOverTime", 1000));
        Run(0.6f);
        // Stop ends emission only; the particles already out keep living, so a second later the
        // system is stopped with more than 500 still alive.
        looping.Stop();
        Run(1f);
        Assert.True(looping.isStopped);
        Assert.False(looping.isPlaying);
        // Play once threw while more than 500 particles were still alive
        Assert.True(looping.particleCount > 500);
        // Play restarts the system from that stopped state with its particles alive.
        looping.Play();
        Assert.True(looping.isPlaying);
    }

    [Fact]
    public void ParticleSystemInWorldSpaceMovesAlongItsTurnedGraphic()
    {
        // World space at speed 100; the graphic is then turned 90 degrees about z.
        var ps = Particles(("_initial._simulationSpace", UIParticleSystem.SimulationSpace.World), ("_initial._startSpeed", Constant(100)));
        ps.transform.localRotation = Quaternion.Euler(0, 0, 90);
        Run(0.5f);
        // up the graphic, as in its own space: the start speed once stayed in local units
        for (int i = 0; i < ps.particleCount; i++)
        {
            var center = MeshBounds(ps, 4 * i, 4).center;
            // x within 0.01 of 0: particles move only along the graphic's own y axis.
            Assert.Equal(0f, center.x, 2);
            Assert.True(center.y > 1f);
        }
    }

    [Fact]
    public void ParticleSystemBurstsFireInTheirCyclesOnly()
    {
        // Rate 0 leaves the burst as the only emission; with a lifetime of 0.5 each burst is gone
        // before the next one.
        var ps = Particles(("_emitter._rateOverTime", 0), ("_initial._duration", 2f), ("_initial._startLiftTime", Constant(0.5f)));
        var burst = new UIParticleSystem.BurstUnit();
        ((List<UIParticleSystem.BurstUnit>)Get(Get(ps, "_emitter"), "_bursts")).Add(burst);
        // One frame: the burst due at time 0 fires.
        PlayerLoop.Tick(0.02f);
        // the default burst: 30 at once (one is carried, as only a count above one emits), again
        // after its interval of one second, in the first loop only
        Assert.Equal(29, ps.particleCount);
        // At 0.62 s the first burst's particles, older than 0.5 s, are gone.
        Run(0.6f);
        Assert.Equal(0, ps.particleCount);
        // At 1.12 s the second burst, due at its 1 s interval, has fired.
        Run(0.5f);
        Assert.Equal(30, ps.particleCount);
        // At 2.12 s the first loop of 2 s is over and no burst follows.
        Run(1f);
        Assert.Equal(0, ps.particleCount);
        Run(1f);
        Assert.Equal(0, ps.particleCount);
    }

    [Fact]
    public void ParticleSystemBurstWithALongIntervalFiresAtOnceInItsFirstRound()
    {
        var burst = new UIParticleSystem.BurstUnit();
        // An interval of 5 s must not hold back the first burst, which still fires in the first
        // frame.
        SetField(burst, "_interval", 5f);
        // Here the whole list is assigned through Set, where the previous test appended to the
        // existing one.
        var ps = Particles(("_emitter._rateOverTime", 0), ("_emitter._bursts", new List<UIParticleSystem.BurstUnit> { burst }));
        PlayerLoop.Tick(0.02f);
        Assert.Equal(29, ps.particleCount);
    }

    [Fact]
    public void ParticleSystemAppliesItsOverLifetimeModulesToTheMesh()
    {
        // Separate axes: x times 0.5 and y times 2, so a 10 x 10 particle becomes 5 x 20.
        var size = new UIParticleSystem.MinMaxVector2Curve();
        SetField(size, "_separateAxes", true);
        SetField(size, "_valueX", Constant(0.5f));
        SetField(size, "_valueY", Constant(2f));
        // One red key and one opaque alpha key, so every vertex colour is (255, 0, 0, 255).
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0) }, new[] { new GradientAlphaKey(1, 0) });
        // degrees a second: a quarter turn in a frame of 0.02 s
        var spin = new UIParticleSystem.MinMaxVector3Curve(4500);
        var burst = new UIParticleSystem.BurstUnit();
        // min = max = 2: one is carried and one emitted, so the count is 1.
        SetField(burst, "_min", 2);
        SetField(burst, "_max", 2);
        var ps = Particles(("_emitter._rateOverTime", 0), ("_emitter._bursts", new List<UIParticleSystem.BurstUnit> { burst }),
            ("_initial._startSpeed", Constant(0)), ("_initial._startSize", new UIParticleSystem.MinMaxVector2Curve(10)),
            ("_sizeOverLifeTime._size", size), ("_colorOverLifeTime._minMaxGradient._maxGradient", gradient), ("_rotationOverLifeTime._angularVelocity", spin));
        PlayerLoop.Tick(0.02f);
        // 10 x 10 scaled to 5 x 20, then turned a quarter about z
        Assert.Equal(1, ps.particleCount);
        var quad = MeshBounds(ps);
        // After a quarter turn the 5 x 20 quad spans 20 across and 5 up.
        Assert.Equal(20f, quad.width, 3);
        Assert.Equal(5f, quad.height, 3);
        Assert.All(ps.canvasRenderer.vertices, v => Assert.Equal(new Color32(255, 0, 0, 255), v.color));

        // A sprite rect of 400 x 200 gives a quad of 4 x 2, scaled by 5 x 20 to 20 x 40; the
        // second frame adds another quarter turn, half a turn in all, which leaves the bounds 20 x
        // 40.
        var sprite = new Sprite();
        typeof(Sprite).GetProperty("rect").SetValue(sprite, new Rect(0, 0, 400, 200));
        ((UIParticleSystem.RenderModule)Get(ps, "_renderer")).sprite = sprite;
        PlayerLoop.Tick(0.02f);
        // the sprite's quad of 4 x 2 units scaled by the size, now turned half a turn
        Assert.Equal(new Vector2(20, 40), MeshBounds(ps).size);
    }

    // ---- effects and materials --------------------------------------------------------------

    [Fact]
    public void UIEffectSwitchesGreyAndGlowItselfOrThroughItsGroup()
    {
        // The group starts disabled, so at first only each effect's own flags count.
        var group = Node("group", Canvas().transform, Vector2.zero).AddComponent<UIEffectGroup>();
        group.enabled = false;
        var image = Panel("image", group.transform).GetComponent<Image>();
        var effect = image.gameObject.AddComponent<UIEffect>();
        var other = Panel("other", group.transform).AddComponent<UIEffect>();
        PlayerLoop.Tick(0.02f);
        // With no flags set the image keeps the default UI material.
        Assert.Same(Graphic.defaultGraphicMaterial, image.canvasRenderer.GetMaterial());

        effect.enableGrey = true;
        effect.enableGlow = true;
        // Glow 3 is written into every vertex's uv1 as (3, 3) and turns on UI_GLOW with the
        // advanced shader.
        effect.glow = 3;
        PlayerLoop.Tick(0.02f);
        var material = image.canvasRenderer.GetMaterial();
        Assert.Equal("UI/Default-Advanced", material.shader.name);
        // Keywords are sorted because their order is not checked.
        Assert.Equal(new[] { "UI_GLOW", "UI_GREY" }, material.enabledKeywords.OrderBy(k => k));
        Assert.All(image.canvasRenderer.vertices, v => Assert.Equal(new Vector2(3, 3), v.uv1));

        // an enabled group overrides the flags of every effect under it
        group.enableGrey = true;
        // Enabled with only grey set, the group turns the effect's glow off, and both effects
        // under it share one material.
        group.enabled = true;
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "UI_GREY" }, image.canvasRenderer.GetMaterial().enabledKeywords);
        Assert.Same(image.canvasRenderer.GetMaterial(), other.GetComponent<Image>().canvasRenderer.GetMaterial());
        group.enabled = false;
        // With the group and the effect both disabled, the image goes back to the default
        // material.
        effect.enabled = false;
        PlayerLoop.Tick(0.02f);
        Assert.Same(Graphic.defaultGraphicMaterial, image.canvasRenderer.GetMaterial());
    }

    [Fact]
    public void AntiMaskedDrawsOnlyOutsideTheMaskStencil()
    {
        var image = Panel("hole", Canvas().transform).GetComponent<Image>();
        // A stencil reference of 1 marks the material as one drawn under a mask.
        var masked = new Material(Shader.Find("UI/Default"));
        masked.SetFloat("_Stencil", 1);
        image.material = masked;
        // AntiMasked uses a copy with the same reference but the NotEqual test and Keep op, so the
        // image draws only where the mask's stencil is absent.
        image.gameObject.AddComponent<AntiMasked>();
        PlayerLoop.Tick(0.02f);
        var material = image.canvasRenderer.GetMaterial();
        Assert.NotSame(masked, material);
        Assert.Equal(1f, material.GetFloat("_Stencil"));
        Assert.Equal((float)UnityEngine.Rendering.CompareFunction.NotEqual, material.GetFloat("_StencilComp"));
        Assert.Equal((float)UnityEngine.Rendering.StencilOp.Keep, material.GetFloat("_StencilOp"));

        // no mask above: nothing to stay out of
        image.material = null;
        // With no material set, the image gets the default one and AntiMasked leaves it as it is.
        PlayerLoop.Tick(0.02f);
        Assert.Same(Graphic.defaultGraphicMaterial, image.canvasRenderer.GetMaterial());
    }

    [Fact]
    public void SwitchToCanvasRendererHandsEveryMeshRendererToTheCanvas()
    {
        // Layer 8 is named IgnoreRender, the layer a converted part moves to.
        LayerMask.SetLayerName(8, "IgnoreRender");
        var root = Node("model", Canvas().transform, Vector2.zero);
        var mesh = new Mesh();
        var material = new Material(Shader.Find("Unlit"));
        var tinted = new Material(material);
        // Two parts share one mesh and a two-slot material array; part b is made inactive below.
        var parts = new[] { new GameObject("a"), new GameObject("b") };
        foreach (var part in parts)
        {
            part.transform.SetParent(root.transform);
            part.AddComponent<MeshFilter>().sharedMesh = mesh;
            part.AddComponent<MeshRenderer>().sharedMaterials = new[] { material, material };
        }
        parts[1].SetActive(false);
        // Called twice to check that the second call adds no second component to any part, the
        // inactive one included.
        SwitchToCanvasRenderer.Make(root);
        SwitchToCanvasRenderer.Make(root);
        Assert.All(parts, p => Assert.Single(p.GetComponents<SwitchToCanvasRenderer>()));
        // The modifier maps every material to tinted; slot 1 is checked.
        parts[0].GetComponent<SwitchToCanvasRenderer>().RegisterMaterialModifier(m => tinted);
        PlayerLoop.Tick(0.02f);
        var cr = parts[0].GetComponent<CanvasRenderer>();
        Assert.Same(mesh, cr.mesh);
        Assert.Equal(2, cr.materialCount);
        Assert.Same(tinted, cr.GetMaterial(1));
        // While converted, part a sits on layer 8.
        Assert.Equal(8, parts[0].layer);

        // Removing the component puts the part back on layer 0 and drops its CanvasRenderer;
        // Destroy takes effect at the frame's end, so two frames are run.
        UnityEngine.Object.Destroy(parts[0].GetComponent<SwitchToCanvasRenderer>());
        Run(0.04f);
        Assert.Equal(0, parts[0].layer);
        Assert.Null(parts[0].GetComponent<CanvasRenderer>());
    }

    // ---- palette and text printer -----------------------------------------------------------

    [Fact]
    public void PaletteColoursGraphicsByName()
    {
        // No palette asset is loaded yet, so Pick throws.
        Assert.Throws<Exception>(() => Palette.Pick("sky"));
        // The palette asset as JSON under Resources below root; keys and colours are parallel
        // lists.
        Write("Resources/Palette.asset", "{\"_keys\":[\"sky\",\"grass\"],\"_colors\":[{\"r\":0,\"g\":0.5,\"b\":1,\"a\":1},{\"r\":0,\"g\":1,\"b\":0,\"a\":1}]}");
        Assert.NotNull(Resources.Load<Palette>("Palette"));
        Assert.Equal(new Color(0, 0.5f, 1, 1), Palette.Pick("sky"));
        // Green 1 becomes FF, giving six hex digits with no alpha.
        Assert.Equal("00FF00", Palette.PickHex("grass"));
        Assert.Equal(new[] { "sky", "grass" }, Palette.colorKeys);
        Assert.Throws<Exception>(() => Palette.Pick("sea"));

        var go = Panel("swatch", Canvas().transform);
        go.SetActive(false);
        var picker = go.AddComponent<PaletteColorPicker>();
        // The name is set before activation so the picker colours the Image when it wakes.
        SetField(picker, "_colorName", "grass");
        go.SetActive(true);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(Color.green, go.GetComponent<Image>().color);
        // An unknown name throws and the Image keeps its green.
        Assert.Throws<Exception>(() => picker.colorName = "sea");
        Assert.Equal(Color.green, go.GetComponent<Image>().color);
    }

    /// <summary>
    /// Writes text to a path below root, creating its folders first.
    /// </summary>
    void Write(string path, string text)
    {
        var f = System.IO.Path.Combine(root, path);
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(f));
        System.IO.File.WriteAllText(f, text);
    }

    [Fact]
    public void TextPrinterRevealsTextCharByCharAndEndsOnce()
    {
        var text = Node("line", Canvas().transform, new Vector2(300, 50)).AddComponent<Text>();
        var printer = text.gameObject.AddComponent<TextPrinter>();
        // Five characters a second, one every 0.2 s.
        printer.charPerSeconds = 5;
        printer.onPrintEnd.AddListener(() => _log.Add("end " + text.text));
        // StartPrint shows the first character at once.
        printer.StartPrint("ab c");
        Assert.Equal("a", text.text);
        // A second StartPrint during printing is ignored; the text stays "ab c".
        printer.StartPrint("other");
        Run(0.3f);
        // After 0.3 s one more character, due at 0.2, is shown.
        Assert.Equal("ab", text.text);
        // the space comes with the next character
        Run(0.2f);
        Assert.Equal("ab c", text.text);
        Assert.True(printer.isPrinting);
        // Printing ends a frame after the last character and raises onPrintEnd once.
        Run(0.25f);
        Assert.False(printer.isPrinting);
        Assert.Equal(new[] { "end ab c" }, _log);

        printer.StartPrint("hello");
        Run(0.3f);
        // StopPrint shows the whole text and raises the end event; the second call, with nothing
        // printing, raises nothing.
        printer.StopPrint();
        Run(0.5f);
        printer.StopPrint();
        Assert.Equal(new[] { "end ab c", "end hello" }, _log);
        Assert.Equal("hello", text.text);
    }

    // ---- layout and scaling helpers ---------------------------------------------------------

    [Fact]
    public void ScalingHelpersFitTheScreenAndTheCanvas()
    {
        // 2400 x 1080 is wider than the 1920 x 1080 reference.
        Screen.width = 2400;
        Screen.height = 1080;
        // FitScreen makes its checks against this screen size.
        FitScreen();
    }

    void FitScreen()
    {
        var canvas = Canvas();
        var scaler = canvas.AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(1920, 1080);
        // The controller sets matchWidthOrHeight as it is added, so it is read right after.
        canvas.AddComponent<CanvasScalerMatchController>();
        // wider than the reference: match the height
        Assert.Equal(1f, scaler.matchWidthOrHeight);
        // UIWidthFit scales by screen width over reference width: 2400 / 1920 = 1.25.
        Assert.Equal(1.25f, Node("w", canvas.transform, Vector2.zero).AddComponent<UIWidthFit>().transform.localScale.x, 4);
        var bgFit = Node("b", null, Vector2.zero);
        bgFit.SetActive(false);
        // maxScale 1.2, set before activation, caps the 1.25 it would reach.
        bgFit.AddComponent<UIBGFit>().maxScale = 1.2f;
        bgFit.SetActive(true);
        Assert.Equal(1.2f, bgFit.transform.localScale.x, 4);

        // the canvas is 1920 x 864 (height matched); a wide background fits its height, a square one its width
        var wide = Node("wide", canvas.transform, new Vector2(4000, 1000)).AddComponent<BackgroundScaler>();
        var square = Node("square", canvas.transform, new Vector2(1000, 1000)).AddComponent<BackgroundScaler>();
        var mesh = Node("mesh", canvas.transform, new Vector2(2880, 1620)).AddComponent<CanvasMeshScaleController>();
        PlayerLoop.Tick(0.02f);
        // 1.08 = 1080 / 1000 for the wide one and 2.4 = 2400 / 1000 for the square one.
        Assert.Equal(1.08f, wide.transform.localScale.x, 3);
        Assert.Equal(2.4f, square.transform.localScale.x, 3);
        // 2880 / 1920 = 1.5; resized to 960 x 540 the same ratio gives 0.5 on the next frame.
        Assert.Equal(new Vector2(1.5f, 1.5f), (Vector2)mesh.transform.localScale);
        Rt(mesh.gameObject).sizeDelta = new Vector2(960, 540);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new Vector2(0.5f, 0.5f), (Vector2)mesh.transform.localScale);
    }

    [Fact]
    public void LayoutHelpersPlaceAndInsetRects()
    {
        var canvas = Canvas();
        var title = Node("title", canvas.transform, new Vector2(200, 40));
        var subtitle = Node("subtitle", canvas.transform, new Vector2(100, 20));
        var connect = title.AddComponent<UIConnectHelper>();
        // Bottom puts the brother under this rect: title bottom at -20, 5 between them, half the
        // subtitle's 20 gives a centre at -35.
        connect.connectType = UIConnectHelper.ConnectType.Bottom;
        connect.brother = Rt(subtitle);
        connect.spacing = -5;
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new Vector2(0, -35), Rt(subtitle).anchoredPosition);
        // it follows when this rect grows
        Rt(title).sizeDelta = new Vector2(200, 80);
        // With height 80 the bottom is at -40, so -55; it follows without a tick.
        Assert.Equal(new Vector2(0, -55), Rt(subtitle).anchoredPosition);

        var panel = Node("panel", null, Vector2.zero);
        panel.SetActive(false);
        var adjust = panel.AddComponent<FullScreenUIAdjust>();
        // A fresh setting object, giving the default margins.
        SetField(adjust, "_overrideSetting", ScriptableObject.CreateInstance<FullScreenUISetting>());
        panel.SetActive(true);
        // margins come from the setting, and are not applied: no screen counts as full screen
        Assert.Equal(new Vector3(104, 104, 76), new Vector3(adjust.leftMargin, adjust.rightMargin, adjust.bottomMargin));
        // offsetMin stays zero because the margins are not applied.
        Assert.Equal(Vector2.zero, Rt(panel).offsetMin);
    }

    // ---- lookups and status -----------------------------------------------------------------

    [Fact]
    public void UIIdentifierAndUICollectionsFindNodes()
    {
        var prefab = Node("prefab", null, Vector2.zero);
        // The prefab is inactive, so its UIIdentifier is not registered and FindUI finds nothing
        // until copies are activated.
        prefab.SetActive(false);
        var icon = Panel("icon", prefab.transform);
        var id = prefab.AddComponent<UIIdentifier>();
        SetField(id, "_identifier", "shop.buy");
        SetField(id, "_pNames", new List<string> { "price" });
        SetField(id, "_pValues", new List<string> { "30" });
        // Called directly to build the name-to-value lookup from the two parallel lists.
        id.OnAfterDeserialize();
        var collections = prefab.AddComponent<UICollections>();
        var reference = new UICollections.UIReference();
        SetField(reference, "_key", "icon");
        SetField(reference, "_target", icon);
        SetField(collections, "_references", new List<UICollections.UIReference> { reference });

        Assert.Null(UIIdentifier.FindUI("shop.buy"));
        var a = UnityEngine.Object.Instantiate(prefab);
        var b = UnityEngine.Object.Instantiate(prefab);
        a.SetActive(true);
        b.SetActive(true);
        b.SetActive(false);
        // Deactivating b leaves it registered, so both copies count.
        Assert.Equal(2, UIIdentifier.FindUIs("shop.buy").Length);
        // FindUI returns the first registered copy, a.
        Assert.Same(a.GetComponent<UIIdentifier>(), UIIdentifier.FindUI("shop.buy"));
        Assert.Equal("30", UIIdentifier.FindUI("shop.buy").Get("price"));
        // Get returns null for a name not in the list.
        Assert.Null(UIIdentifier.FindUI("shop.buy").Get("stock"));
        UnityEngine.Object.Destroy(a);
        // Destroy is deferred, so a tick completes it before the lookup.
        PlayerLoop.Tick(0.02f);
        // FindUIActive skips b, which is inactive.
        Assert.Null(UIIdentifier.FindUIActive("shop.buy"));
        b.SetActive(true);
        Assert.Same(b.GetComponent<UIIdentifier>(), UIIdentifier.FindUIActive("shop.buy"));

        // references inside the prefab point at the copy's own objects
        var found = b.GetComponent<UICollections>();
        Assert.Same(b.transform.Find("icon").gameObject, found.Get("icon"));
        Assert.Same(b.transform.Find("icon").GetComponent<Image>(), found.GetComponent("icon", typeof(Image)));
        Assert.Null(found.Get("price"));
        // DestroyImmediate removes the icon at once; the reference then resolves to null.
        UnityEngine.Object.DestroyImmediate(found.Get("icon"));
        Assert.Null(found.GetComponent("icon", typeof(Image)));
    }

    [Fact]
    public void UIStatusControlLeavesTheOldStatusAndEntersTheNew()
    {
        // A status control on a plain GameObject.
        var control = new GameObject("door").AddComponent<UIStatusControl>();
        var statuses = new List<UIStatusControl.Status>();
        foreach (var name in new[] { "closed", "open" })
        {
            var status = new UIStatusControl.Status();
            SetField(status, "_name", name);
            // Every event type of each status gets an entry whose listener logs the type, the
            // status name and the control's status at the moment it fires.
            foreach (UIStatusControl.StatusEventType type in Enum.GetValues(typeof(UIStatusControl.StatusEventType)))
            {
                var entry = status.EnsureEntry(type);
                entry.evt = new UnityEvent();
                entry.evt.AddListener(() => _log.Add(type + " " + name + " (" + control.status + ")"));
            }
            statuses.Add(status);
        }
        SetField(control, "_statusList", statuses);
        // Builds the lookup from the list just assigned.
        control.OnAfterDeserialize();

        control.status = "closed";
        control.status = "open";
        // Setting the current status again raises nothing.
        control.status = "open";
        Assert.Throws<Exception>(() => control.status = "ajar");
        // The old status's Leave fires after the new status is set, hence "(open)".
        Assert.Equal(new[] { "Enter closed (closed)", "Leave closed (open)", "Enter open (open)" }, _log);
        Assert.Equal(new[] { "closed", "open" }, control.GetAllStatusNames());
    }

    [Fact]
    public void ObjectLightRefResolvesItsGuidThroughTheEnabledCaches()
    {
        // A cache asset mapping one guid to a path, loaded further down.
        Write("Resources/guidCache.asset", "{\"_caches\":[{\"guid\":\"5f1e\",\"path\":\"Assets/Sound/click.wav\"}]}");
        var go = new GameObject("sound");
        go.SetActive(false);
        var sound = go.AddComponent<CynoVik.Sound>();
        // The reference in the sound's private field gets its guid before any cache is loaded.
        var reference = (ObjectLightRef)Get(sound, "_sound");
        SetField(reference, "_guid", "5f1e");
        Assert.Equal("", sound.assetPath);
        Assert.False(AssetGuidCache.Contains("5f1e"));

        // Loading the built-in cache registers its pairs, so the reference now resolves.
        Resources.Load<AssetGuidCache>(AssetGuidCache.BuiltinName);
        Assert.Equal("Assets/Sound/click.wav", sound.assetPath);
        // The file name from the path, without folder or extension.
        Assert.Equal("click", reference.fileNameWithoutExtension);
        Assert.False(reference.isSceneObject);
        SetField(reference, "_sceneObject", go);
        Assert.True(reference.isSceneObject);

        // a cache saved from the editor's pairs and loaded again
        var cache = ScriptableObject.CreateInstance<AssetGuidCache>();
        // Add stores a pair in this instance; a second Add with the same guid throws.
        cache.Add("77aa", "Assets/UI/shop.prefab");
        Assert.Throws<ArgumentException>(() => cache.Add("77aa", "elsewhere"));
        var copy = UnityEngine.Object.Instantiate(cache);
        // Neither the cache made in code nor its copy is registered.
        Assert.False(AssetGuidCache.Contains("77aa"));
        // Saved with JsonUtility as a Resources asset; loading it registers its pair.
        System.IO.File.WriteAllText(System.IO.Path.Combine(root, "Resources/shop.asset"), JsonUtility.ToJson(copy));
        Resources.Load<AssetGuidCache>("shop");
        Assert.Equal("Assets/UI/shop.prefab", AssetGuidCache.GuidToPath("77aa"));
    }
}
