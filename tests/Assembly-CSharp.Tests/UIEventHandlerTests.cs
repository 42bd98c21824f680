using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// UIEventHandler as the scene's UI events call it: SetTouchable stops and lets through the pointer
/// on the whole current UI scene.
/// </summary>
public class UIEventHandlerTests : UITest
{
    [Fact]
    public void AClickThatMakesTheSceneUntouchableBlocksLaterClicksUntilItIsTouchableAgain()
    {
        var scene = Make<UIScene>("HandlerScene", Vector2.zero, new Vector2(1280, 720));
        var block = Make<Image>("block", new Vector2(-200, 0), new Vector2(100, 100), scene.transform).gameObject.AddComponent<Button>();
        var other = Make<Image>("other", new Vector2(200, 0), new Vector2(100, 100), scene.transform).gameObject.AddComponent<Button>();
        var handler = block.gameObject.AddComponent<UIEventHandler>();
        // the call the scene sets on the button's onClick
        block.onClick.AddListener(() => handler.SetTouchable(false));
        int clicks = 0;
        other.onClick.AddListener(() => clicks++);
        PlayerLoop.Tick(0.02f);

        Click(center + new Vector2(200, 0));
        Click(center + new Vector2(-200, 0));
        Click(center + new Vector2(200, 0));
        Assert.Equal(1, clicks);
        Assert.False(scene.GetComponent<CanvasGroup>().blocksRaycasts);

        handler.SetTouchable(true);
        Click(center + new Vector2(200, 0));
        Assert.Equal(2, clicks);
    }
}
