using System.Collections.Generic;
using NorbeMex;
using SLua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenInputTests : UITest
{
    readonly List<string> logs = new List<string>();
    void OnLog(string message, string stack, LogType type) { logs.Add(type + ":" + message); }
    public ScreenInputTests() { Application.logMessageReceived += OnLog; }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    [Fact]
    public void ScreenTouchSendsPointerAndDragEventsToTheStaticsLuaSetsUntilAnInstanceIsDestroyed()
    {
        var svr = new LuaSvr();
        svr.init(null, null);
        try
        {
            var touch = Make<Image>("touch", Vector2.zero, new Vector2(1280, 720)).gameObject.AddComponent<ScreenTouch>();
            svr.luaState.doString(@"
                seen = {}
                local function log(name) return function(e) seen[#seen + 1] = name end end
                local extra = log('extra')
                ScreenTouch.onDown = log('down')
                ScreenTouch.onDown = { '+=', extra }
                ScreenTouch.onDown = { '-=', extra }
                ScreenTouch.onUp = log('up')
                ScreenTouch.onBeginDrag = log('begin')
                ScreenTouch.onDrag = log('drag')
                ScreenTouch.onEndDrag = log('end')");
            Press(center);
            Move(center + new Vector2(40, 0));
            Release();
            var seen = (LuaTable)svr.luaState["seen"];
            var names = new List<object>();
            for (int i = 1; seen[i] != null; i++) names.Add(seen[i]);
            // "up" comes before "end": pointer up fires before the drag ends.
            Assert.Equal(new object[] { "down", "begin", "drag", "up", "end" }, names);

            // Destroying the instance clears the static delegates, and Destroy takes effect at the
            // end of the frame.
            Object.Destroy(touch.gameObject);
            PlayerLoop.Tick(0.02f);
            Assert.Null(ScreenTouch.onDown);
            Assert.Null(ScreenTouch.onDrag);
            Assert.Null(ScreenTouch.onEndDrag);
            // No Lua errors were logged along the way.
            Assert.Empty(logs);
        }
        finally { svr.luaState.Dispose(); }
    }

    [Fact]
    public void TweenScaleButtonScalesUpOnPressAndBackOnRelease()
    {
        var button = Make<Image>("button", Vector2.zero, new Vector2(200, 100)).gameObject.AddComponent<TweenScaleButton>();
        Press(center);
        Run(0.2f);
        // A held press scales the button to 1.1.
        Assert.Equal(new Vector2(1.1f, 1.1f), (Vector2)button.transform.localScale);
        Release();
        Run(0.2f);
        Assert.Equal(Vector2.one, (Vector2)button.transform.localScale);
    }

    [Fact]
    public void TweenScaleButtonDisabledMidPressSnapsBackAndStopsTheTween()
    {
        var button = Make<Image>("button", Vector2.zero, new Vector2(200, 100)).gameObject.AddComponent<TweenScaleButton>();
        Press(center);
        PlayerLoop.Tick(0.02f);
        Assert.InRange(button.transform.localScale.x, 1.01f, 1.09f);
        // Disabling mid-tween snaps the scale back to 1 at once.
        button.gameObject.SetActive(false);
        Assert.Equal(Vector2.one, (Vector2)button.transform.localScale);
        button.gameObject.SetActive(true);
        // The stopped tween does not resume when the button is enabled again.
        Run(0.2f);
        Assert.Equal(Vector2.one, (Vector2)button.transform.localScale);
    }

    [Fact]
    public void UIBehaviourEventHandlerReportsRectChangesAndDropsItsDelegatesOnDestroy()
    {
        var handler = Make<UIBehaviourEventHandler>("handler", Vector2.zero, new Vector2(100, 100));
        int changed = 0;
        handler.onRectTransformChanged = () => changed++;
        int grouped = 0;
        handler.onCanvasGroupChanged = () => grouped++;
        ((RectTransform)handler.transform).sizeDelta = new Vector2(50, 50);
        Assert.Equal(1, changed);
        var parent = new GameObject("group").AddComponent<CanvasGroup>();
        handler.transform.SetParent(parent.transform);
        parent.alpha = 0.5f;
        // One call after moving under the group and changing its alpha.
        Assert.Equal(1, grouped);
        Object.Destroy(handler.gameObject);
        // Destroy is deferred, so a frame must run before the delegates are dropped.
        PlayerLoop.Tick(0.02f);
        Assert.Null(handler.onRectTransformChanged);
        Assert.Null(handler.onCanvasGroupChanged);
    }
}
