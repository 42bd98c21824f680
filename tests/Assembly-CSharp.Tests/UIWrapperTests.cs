using System.Collections.Generic;
using System.Linq;
using SLua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI components as a Lua plugin drives them through their generated wrappers.</summary>
public class UIWrapperTests : EngineTest
{
    readonly LuaSvr svr = new LuaSvr();
    readonly List<string> _log = new List<string>();

    public UIWrapperTests() { svr.init(null, null); }

    public override void Dispose()
    {
        base.Dispose();
        svr.luaState.Dispose();
    }

    LuaState L => svr.luaState;
    /// <summary>
    /// Lua numbers come back as double, hence 0.0, 3.0 and the like below.
    /// </summary>
    object Call(string f, params object[] args) => ((LuaFunction)L[f]).call(args);

    List<string> Heard()
    {
        var t = (LuaTable)L["heard"];
        var r = new List<string>();
        // Lua arrays start at 1; reading stops at the first nil.
        for (int i = 1; t[i] != null; i++) r.Add((string)t[i]);
        return r;
    }

    static RectTransform Node(string name, Transform parent, Vector2 size)
    {
        var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.sizeDelta = size;
        return rt;
    }

    /// <summary>A 200 x 200 scroll view with its content anchored at the start of the scroll axis.</summary>
    static ScrollRect ScrollView(bool horizontal, Vector2 contentSize, out RectTransform content)
    {
        var view = Node("view", new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>().transform, new Vector2(200, 200)).gameObject;
        // Components added to an inactive object are not enabled until it is activated, so the
        // list starts only after the test has set it up.
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRect>();
        content = Node("content", view.transform, contentSize);
        // Vertical content stretches along the top edge, horizontal content down the left edge;
        // the top-left pivot keeps anchoredPosition at zero at the start of the scroll.
        content.anchorMin = horizontal ? Vector2.zero : new Vector2(0, 1);
        content.anchorMax = horizontal ? new Vector2(0, 1) : Vector2.one;
        content.pivot = new Vector2(0, 1);
        content.anchoredPosition = Vector2.zero;
        scroll.content = content;
        scroll.viewport = (RectTransform)view.transform;
        scroll.horizontal = horizontal;
        scroll.vertical = !horizontal;
        return scroll;
    }

    [Fact]
    public void LuaFillsAVerticalDynamicListFromItsOwnRowPool()
    {
        var scroll = ScrollView(false, Vector2.zero, out var content);
        content.gameObject.AddComponent<VerticalLayoutGroup>().childForceExpandHeight = false;
        var list = scroll.gameObject.AddComponent<UIVerticalDynamicListView>();
        scroll.gameObject.SetActive(true);
        // rows the plugin made from its prefab, 50 high; the list hides a released row, which Lua
        // without the engine's bindings cannot show again, so each request takes a fresh one
        var pool = new RectTransform[40];
        // 40 rows cover the four shown first, the four brought in by scrolling and the one
        // replaced on change.
        for (int i = 0; i < pool.Length; i++) pool[i] = Node("row", null, new Vector2(50, 50));
        foreach (var row in pool) row.gameObject.AddComponent<LayoutElement>().preferredHeight = 50;
        L.doString(@"
            heard, live = {}, {}
            function setup(list, pool)
                list.onRequestItem = function(data, i)
                    local row = table.remove(pool)
                    live[i] = row
                    heard[#heard + 1] = 'req ' .. data
                    return row
                end
                list.onReleaseItem = function(row)
                    for i, r in pairs(live) do
                        if r == row then live[i] = nil; heard[#heard + 1] = 'rel ' .. i end
                    end
                end
                list:Setup(items(0), 10, function(a, b) return a == b end)
            end
            function items(changed)
                local t = {}
                for i = 1, 30 do t[i] = 'item' .. (i - 1) .. (i - 1 == changed and '*' or '') end
                return t
            end
            function shown(list)
                local first, last = list.renderDataStartIndex, list.renderDataEndIndex
                return first, last, list:IndexOfRenderer(first) == live[first], list:IndexOfData('item7'), list.contentSize
            end");
        // Thirty items of 50 give 1500 of content; the 200 high view shows rows 0 to 3, and
        // 'item7' is at index 7.
        Call("setup", list, pool);
        Run(0.1f);
        Assert.Equal(new object[] { 0.0, 3.0, true, 7.0, 1500.0 }, (object[])Call("shown", list));

        L.doString("function scroll(list) heard = {}; list.progress = 0.5 end");
        Call("scroll", list);
        Run(0.1f);
        // (1500 - 200) / 2 = 650 scrolled: rows 13 to 16 show, the first four were released
        Assert.Equal(new object[] { 13.0, 16.0, true }, ((object[])Call("shown", list)).Take(3));
        Assert.Equal(4, Heard().FindAll(h => h.StartsWith("rel")).Count);
        Assert.Equal(new[] { "req item13", "req item14", "req item15", "req item16" }, Heard().FindAll(h => h.StartsWith("req")));

        L.doString("function change(list) heard = {}; list:UpdateDatas(items(14)) end");
        Call("change", list);
        // The comparer finds only item 14 changed, so only its row is released and requested
        // again.
        Run(0.06f);
        Assert.Equal(new[] { "rel 14", "req item14*" }, Heard());
    }

    [Fact]
    public void LuaFocusesCardsAndTheirEventsTellTheMove()
    {
        var scroll = ScrollView(true, new Vector2(600, 0), out var content);
        for (int i = 0; i < 5; i++) Node("card" + i, content, new Vector2(100, 100));
        var cards = scroll.gameObject.AddComponent<UISpriteCardList>();
        scroll.gameObject.SetActive(true);
        cards.onFocused.AddListener(() => _log.Add("focused " + cards.focusedIndex));
        cards.onLostFocused.AddListener(() => _log.Add("lost"));
        L.doString(@"
            function setup(cards)
                cards.isVertical = false
                cards.minFocusTime, cards.maxFocusTime = 0.1, 0.3
                cards:FocusImmediately(2)
                cards:AutoFocus(4)
                return cards.focusedIndex
            end");
        // FocusImmediately(2) moves card 2's left edge, at 200, to the start of the view at once;
        // AutoFocus(4) then leaves the focus at -1 while the cards move.
        Assert.Equal(-1.0, Call("setup", cards));
        Assert.Equal(-200f, content.anchoredPosition.x, 1);
        // A maxFocusTime of 0.3 is enough for the move to card 4 to finish.
        Run(0.3f);
        Assert.Equal(-400f, content.anchoredPosition.x, 1);
        // The list reports losing card 2's focus before gaining card 4's.
        Assert.Equal(new[] { "focused 2", "lost", "focused 4" }, _log);
    }

    [Fact]
    public void LuaPrintsTextThroughBothStartPrintForms()
    {
        var text = new GameObject("line", typeof(RectTransform)).AddComponent<Text>();
        var printer = text.gameObject.AddComponent<TextPrinter>();
        printer.onPrintEnd.AddListener(() => _log.Add("end " + printer.isPrinting));
        L.doString(@"
            function start(printer, s)
                printer.charPerSeconds = 10
                printer:StartPrint(s)
                return printer.isPrinting
            end
            function again(printer) printer:StartPrint() end
            function stop(printer) printer:StopPrint() end");
        Assert.Equal(true, Call("start", printer, "hi there"));
        Run(0.25f);
        Assert.Equal("hi t", text.text);
        Run(1f);
        // isPrinting already reads false when onPrintEnd fires.
        Assert.Equal(new[] { "end False" }, _log);

        text.text = "again";
        // Without an argument, StartPrint prints the Text's current content.
        Call("again", printer);
        Run(0.2f);
        Call("stop", printer);
        // StopPrint shows the whole text at once and fires onPrintEnd again.
        Assert.Equal("again", text.text);
        Assert.Equal(new[] { "end False", "end False" }, _log);
    }

    [Fact]
    public void LuaReadsAndSwitchesAStatusControl()
    {
        var door = new GameObject("door").AddComponent<UIStatusControl>();
        var statuses = new List<UIStatusControl.Status>();
        foreach (var name in new[] { "closed", "open" })
        {
            // the statuses as the scene stores them
            var status = new UIStatusControl.Status();
            SetField(status, "_name", name);
            statuses.Add(status);
        }
        SetField(door, "_statusList", statuses);
        L.doString(@"
            function run(door)
                door:OnAfterDeserialize()
                door.status = 'open'
                local names = door:GetAllStatusNames()
                return door.status, names[1] .. ',' .. names[2], door:GetStatus('closed')
            end");
        // names is 1-based in Lua; GetStatus returns the stored instance itself.
        var r = (object[])Call("run", door);
        Assert.Equal(new object[] { "open", "closed,open" }, r.Take(2));
        Assert.Same(statuses[0], r[2]);
    }
}
