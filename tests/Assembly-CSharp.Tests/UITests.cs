/*
 * UITest gives each UI test a fresh canvas, event system and font. It also has helpers that place
 * RectTransform objects, set serialized fields by reflection, and drive the mouse through Input
 * with a 0.02 s tick after each change. UITests uses these to check tag-formatted text with
 * images, countdowns and clickable links, the tag formatter, a countdown label, buttons, dragging,
 * highlighting, an invisible click target and tabs. The pointer helpers rely on the event system
 * reading Input during a tick, so a press or move takes effect only in the tick the helper runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NorbeMex;
using UAnimation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A world with a 1280x720 overlay canvas (world units are screen pixels, its centre is at
/// (640, 360)) and an EventSystem reading the mouse the test moves and presses through Input.
/// </summary>
public abstract class UITest : EngineTest
{
    /// <summary>
    /// Make positions objects relative to the canvas centre, so an object made at p is hit at
    /// screen point center + p.
    /// </summary>
    protected static readonly Vector2 center = new Vector2(640, 360);
    protected readonly Canvas canvas;
    protected readonly Font font;

    /// <summary>
    /// The constructor ends with one tick so the canvas and event system are started before a test
    /// presses anything.
    /// </summary>
    protected UITest()
    {
        font = new Font("Arial");
        canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        var es = new GameObject("EventSystem").AddComponent<EventSystem>();
        es.gameObject.AddComponent<StandaloneInputModule>();
        PlayerLoop.Tick(0.02f);
    }

    /// <summary>A UI object of <paramref name="size"/> centred at <paramref name="pos"/> (local to the parent, default the canvas).</summary>
    protected T Make<T>(string name, Vector2 pos, Vector2 size, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        // Passing false keeps the local values, so pos and size are measured in the parent's
        // space.
        rt.SetParent(parent ?? canvas.transform, false);
        rt.sizeDelta = size;
        // With a new RectTransform's centred anchors, pos is an offset from the parent's centre.
        rt.anchoredPosition = pos;
        return go.AddComponent<T>();
    }

    protected Text MakeText(string name, Vector2 size, int fontSize = 20)
    {
        var text = Make<Text>(name, Vector2.zero, size);
        text.font = font;
        text.fontSize = fontSize;
        return text;
    }

    /// <summary>Sets a serialized field as the scene loader would.</summary>
    protected static void Serialize(object target, string field, object value)
    {
        // DeclaredOnly finds a private field only on the type that declares it, so the loop walks
        // from the runtime type up its base types. It stops at the first match and silently does
        // nothing if no type has the field.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
    }

    protected void Press(Vector2 p)
    {
        // The position is set before the button goes down, so the press lands at p.
        Input.mousePosition = p;
        Input.SetMouseButton(0, true);
        PlayerLoop.Tick(0.02f);
    }

    protected void Move(Vector2 p)
    {
        Input.mousePosition = p;
        PlayerLoop.Tick(0.02f);
    }

    protected void Release()
    {
        Input.SetMouseButton(0, false);
        PlayerLoop.Tick(0.02f);
    }

    /// <summary>
    /// Press and release at the same spot, one tick each.
    /// </summary>
    protected void Click(Vector2 p)
    {
        Press(p);
        Release();
    }
}

public class UITests : UITest
{
    /// <summary>"Go buy [coin] in [counter]" in a 400x100 text of size 20: each character is 10 wide.</summary>
    CustomTagText MakeTagText(Vector2 size, out List<string> clicks)
    {
        MakeText("Tagged", size);
        // MakeText centres the 20-point text on the canvas; the tag text component is then added
        // to that same object, found by name.
        var tagText = canvas.transform.Find("Tagged").gameObject.AddComponent<CustomTagText>();
        var go = tagText.gameObject;
        // Each requested path becomes a fresh sprite carrying that name, so a test can tell which
        // image was placed.
        go.AddComponent<TagImageSupport>().spritePicker = path => new Sprite { name = path };
        var links = go.AddComponent<TagLinkSupport>();
        go.AddComponent<TagTimeCountSupport>();
        // A lambda cannot capture an out parameter, so the listener writes through the local got.
        var got = clicks = new List<string>();
        // Each click is recorded as "url:character", e.g. "shop:y".
        links.onClick.AddListener(e => got.Add(e.linkInfo.url + ":" + e.charValue));
        return tagText;
    }

    [Fact]
    public void TagTextPlacesImagesCountersAndClickableLinks()
    {
        var tagText = MakeTagText(new Vector2(400, 100), out var clicks);
        // The target is one hour ahead in Unix seconds, so the counter's total is 3600, less the
        // second or two the test itself takes.
        long target = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + 3600;
        tagText.text = "Go <Link=shop>buy</Link> <Image=coin width=20 height=20/> in <TimeCount=" + target + "/>";
        PlayerLoop.Tick(0.02f);

        var uiText = tagText.GetComponent<Text>();
        // Tags become quads: the 20x20 image gives size 20, width 1 (20/20), and the counter
        // reserves width 4.
        Assert.Equal("Go buy <quad size=20 width=1/> in <quad size=20 width=4/>", uiText.text);
        var image = tagText.GetComponentsInChildren<Image>().Single();
        Assert.Equal("coin", image.sprite.name);
        // The 400-wide text starts at x -200; "Go buy " is 7 characters of 10, so the image's left
        // edge is -130, at line top 50.
        Assert.Equal(new Vector3(-130, 50, 0), image.transform.localPosition);
        Assert.Equal(new Vector2(20, 20), image.rectTransform.sizeDelta);
        var counter = tagText.GetComponentInChildren<UITimeCounter>();
        // -200 + 70 ("Go buy ") + 20 (image) + 40 (" in ") puts the counter's left edge at -70.
        Assert.Equal(new Vector3(-70, 50, 0), counter.transform.localPosition);
        Assert.InRange(counter.totalTime, 3598, 3600);

        // The placeholder glyph under the image (character 7) is blanked, other glyphs keep their UVs.
        var verts = uiText.canvasRenderer.vertices;
        // The formatted text has 57 characters counting the quad tags (7 + 23 + 4 + 23), six
        // vertices each; character 7 is the "<" opening the first quad.
        Assert.Equal(57 * 6, verts.Count);
        Assert.True(Enumerable.Range(7 * 6, 6).All(i => verts[i].uv0 == Vector2.zero));
        Assert.Equal(new Vector2(1, 1), verts[1].uv0);

        // "buy" spans x -170..-140 on the line from y 50 down to 30; the text is centred on the screen.
        Click(center + new Vector2(-145, 40));
        // -145 falls on "y" (-150..-140) and is recorded; -100 lies past the image, outside the
        // link, so only one click is logged.
        Click(center + new Vector2(-100, 40));
        Assert.Equal(new[] { "shop:y" }, clicks);

        // A new text lays the elements out again, replacing the old ones.
        tagText.text = "<Image=gem width=10 height=10/>";
        PlayerLoop.Tick(0.02f);
        Assert.Equal("gem", tagText.GetComponentsInChildren<Image>().Single().sprite.name);
        // The counter from the old text is gone because the new text has no TimeCount tag.
        Assert.Empty(tagText.GetComponentsInChildren<UITimeCounter>());
    }

    [Fact]
    public void LinkHitRectUsesTheHeightOfItsOwnLine()
    {
        var tagText = MakeTagText(new Vector2(400, 200), out var clicks);
        tagText.text = "ab\n<Link=u>go</Link><Image=i width=10 height=60/>";
        PlayerLoop.Tick(0.02f);
        // Line 0 is 20 high (top 100), line 1 holds the 60 high image (top 80, bottom 20).
        Click(center + new Vector2(-195, 30));
        Click(center + new Vector2(-195, 90));
        Assert.Equal(new[] { "u:g" }, clicks);
    }

    [Fact]
    public void FormatterRunsEachTagFormatterAndKeepsUnknownTagsAsText()
    {
        var formatter = new CustomTextFormatter();
        formatter.AddTagFormatter("Y", t => "[" + t.tagValue + "]");
        // Both formatters for "Y" run, and their outputs are concatenated in order ("[v]!").
        formatter.AddTagFormatter("Y", t => "!");
        var tags = new List<TagGenerator.TagInfo>();
        Assert.Equal("a <X>b [v]! c</X> d", formatter.Format("a <X>b <Y=v/> c</X> d", tags));
        // "a <X>b " is 7 characters, so the Y tag's output starts at index 7.
        Assert.Equal(7, tags.Single().formatedPositionIndex);
        Assert.Equal("plain", formatter.Format("plain"));
        // a value with an unclosed quote once held the parser on the same parameter for ever
        var unclosed = System.Threading.Tasks.Task.Run(() => formatter.Format("a <Y=v k=\"x/> b"));
        // The five-second wait turns a hang into a failed assertion; the unclosed parameter is
        // dropped from the result.
        Assert.True(unclosed.Wait(5000));
        Assert.Equal("a [v]! b", unclosed.Result);
    }

    [Fact]
    public void TagNestedInATagAfterTheStartIsFormatted()
    {
        var formatter = new CustomTextFormatter();
        formatter.AddTagFormatter("Link", t => string.Empty);
        formatter.AddTagFormatter("Image", t => "[" + t.tagValue + "]");
        // Both Link tags produce nothing, but the Image tag nested inside the link is still
        // formatted.
        Assert.Equal("hi x[icon]y end", formatter.Format("hi <Link=abc>x<Image=icon/>y</Link> end"));
    }

    [Fact]
    public void TimeCounterCountsDownFiresTriggersAndCompletes()
    {
        var counter = Make<UITimeCounter>("Counter", Vector2.zero, new Vector2(200, 40));
        var text = counter.GetComponent<Text>();
        var fired = new List<string>();
        counter.baseString = "Left {0}";
        counter.totalTime = 3;
        counter.AddTrigger(1, () => fired.Add("1"));
        counter.AddTrigger(2, () => fired.Add("2"));
        // Two triggers at the same time both fire, in the order they were added.
        counter.AddTrigger(2, () => fired.Add("2b"));
        counter.onCompleted.AddListener(() => fired.Add("done"));
        Assert.Equal("Left 00:00:03", text.text);
        Run(1.1f);
        // 1.9 s left shows as 01, so seconds are rounded down; crossing 2 s left fired both
        // triggers at 2.
        Assert.Equal("Left 00:00:01", text.text);
        Assert.Equal(new[] { "2", "2b" }, fired);
        counter.enableTimeColor = true;
        counter.SetTimeColor(Color.red);
        Run(2f);
        // The enabled colour wraps the time in a hex RGBA color tag.
        Assert.Equal("Left <color=#FF0000FF>00:00:00</color>", text.text);
        Assert.Equal(new[] { "2", "2b", "1", "done" }, fired);
        Assert.Equal(Color.red, counter.timeColor);
        Run(1f);
        // A further second after completion does not fire onCompleted again.
        Assert.Single(fired, "done");
    }

    [Fact]
    public void CreatedButtonReportsDownUpAndClickUntilDisabled()
    {
        var button = UICreater.CreateButton();
        button.transform.SetParent(canvas.transform, false);
        var grey = button.gameObject.AddComponent<UIButtonGrey>();
        var log = new List<string>();
        button.onDown.AddListener(() => log.Add("down"));
        button.onUp.AddListener(() => log.Add("up"));
        button.SetClickEvent(() => log.Add("click"));
        // SetClickEvent replaces the earlier click handler, while AddClickEvent appends to it.
        button.SetClickEvent(() => log.Add("click2"));
        button.AddClickEvent(() => log.Add("extra"));
        Assert.Equal("Button", button.GetComponentInChildren<Text>().text);

        Click(center);
        // The extra NotifyUp outside a press adds nothing, so "up" appears once, before the click
        // handlers.
        button.NotifyUp(null);
        Assert.Equal(new[] { "down", "up", "click2", "extra" }, log);

        // Disabling greys the button and drops clicks, so the log stays at four entries.
        button.buttonEnabled = false;
        Assert.True(grey.effectGroup.enableGrey);
        Click(center);
        Assert.Equal(4, log.Count);
        button.buttonEnabled = true;
        Assert.False(grey.effectGroup.enableGrey);
    }

    [Fact]
    public void DragTouchForwardsBeginDragAndEndWhileTouchable()
    {
        var drag = Make<Image>("Drag", Vector2.zero, new Vector2(100, 100)).gameObject.AddComponent<UIDragTouch>();
        var pointer = drag.gameObject.AddComponent<UIPointerTouch>();
        var log = new List<string>();
        drag.SetBeginDragEvent(e => log.Add("begin " + e.position.y));
        drag.SetDragEvent(() => log.Add("drag"));
        drag.SetEndDragEvent(() => log.Add("end"));
        pointer.onClick = e => log.Add("click");
        Press(center);
        Move(center + new Vector2(0, 30));
        Move(center + new Vector2(0, 40));
        Release();
        // Begin fires on the first move with the pointer at 360 + 30; each move gives a drag, and
        // the click comes before the end.
        Assert.Equal(new[] { "begin 390", "drag", "drag", "click", "end" }, log);

        drag.isTouchAble = false;
        log.Clear();
        Press(center);
        Move(center + new Vector2(0, 30));
        Release();
        // When not touchable, the drag events stop but the pointer click still arrives.
        Assert.Equal(new[] { "click" }, log);
    }

    [Fact]
    public void HighLightButtonGlowsWhilePressedAndStopsWhenDeselected()
    {
        var button = Make<Image>("Btn", Vector2.zero, new Vector2(100, 100)).gameObject.AddComponent<UIHighLightButton>();
        var uiButton = button.GetComponent<Button>();
        // Adding the component leaves the button with no transition.
        Assert.Equal(Selectable.Transition.None, uiButton.transition);
        Press(center);
        Assert.True(button.effect.enableGlow);
        Release();
        Assert.False(button.effect.enableGlow);

        Press(center);
        // Making the button non-interactable mid-press stops the glow, and a later press on it
        // does not start it.
        uiButton.interactable = false;
        Assert.False(button.effect.enableGlow);
        Release();
        Press(center);
        Assert.False(button.effect.enableGlow);
    }

    [Fact]
    public void EmptyGraphicTakesClicksWithoutGeometry()
    {
        var empty = Make<EmptyGraphic>("Empty", Vector2.zero, new Vector2(50, 50));
        int clicks = 0;
        empty.gameObject.AddComponent<UIPointerTouch>().onClick = e => clicks++;
        Click(center);
        Assert.Equal(1, clicks);
        // The graphic takes raycasts yet emits no vertices and keeps the default UI material.
        Assert.Empty(empty.canvasRenderer.vertices);
        Assert.Equal(Graphic.defaultGraphicMaterial, empty.canvasRenderer.GetMaterial());
    }

    [Fact]
    public void TabSelectsOneItemAtATime()
    {
        var tab = new GameObject("Tab");
        var items = Enumerable.Range(0, 3).Select(i =>
        {
            var item = new GameObject("Item" + i).AddComponent<UITabItem>();
            item.transform.SetParent(tab.transform);
            return item;
        }).ToArray();
        var log = new List<string>();
        foreach (var item in items)
        {
            item.onSelected.AddListener(() => log.Add("+" + item.name));
            item.onUnselected.AddListener(() => log.Add("-" + item.name));
        }
        var manager = tab.AddComponent<UITab>();
        manager.onTabSelected = i => log.Add("tab " + i);
        // Adding the tab unselects every child item at once, in child order.
        Assert.Equal(new[] { "-Item0", "-Item1", "-Item2" }, log);
        log.Clear();

        PlayerLoop.Tick(0.02f);
        items[2].button.onClick.Invoke();
        items[2].SelectSelf();
        // The tick auto-selects the first item. A click then unselects the old item, reports the
        // index and selects the new one; SelectSelf on the already selected item adds nothing.
        Assert.Equal(new[] { "+Item0", "tab 0", "-Item0", "tab 2", "+Item2" }, log);
        Assert.Same(items[2], manager.selected);
        Assert.Equal(1, manager.IndexOfItem(items[1]));

        items[1].selectAble = false;
        items[1].SelectSelf();
        // The unselectable item ignores SelectSelf. Reset clears the selection and reports -1.
        manager.Reset();
        Assert.Null(manager.selected);
        Assert.False(items[2].isSelected);
        Assert.Equal("tab -1", log.Last());
    }

    [Fact]
    public void TabDoesNotAutoSelectAnUnselectableItem()
    {
        var tab = new GameObject("Tab");
        var items = Enumerable.Range(0, 2).Select(i =>
        {
            var item = new GameObject("Item" + i).AddComponent<UITabItem>();
            item.transform.SetParent(tab.transform);
            return item;
        }).ToArray();
        items[0].selectAble = false;
        var manager = tab.AddComponent<UITab>();
        var selected = new List<int>();
        manager.onTabSelected = selected.Add;
        PlayerLoop.Tick(0.02f);
        Assert.Null(manager.selected);
        // With item 0 unselectable, the tick selects nothing at all, including item 1, and no
        // callback fires.
        Assert.Empty(selected);
    }
}
