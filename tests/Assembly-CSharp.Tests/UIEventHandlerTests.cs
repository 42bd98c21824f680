using UnityEngine;
using Xunit;

/// <summary>
/// UIEventHandler's setters and SetTouchable on the current UI scene. Kept as .pending (not compiled)
/// until UISceneManager is in the build; then rename to .cs and take UIEventHandler.cs off the
/// Remove list.
/// </summary>
public class UIEventHandlerTests : EngineTest
{
    [Fact]
    public void UIEventHandlerMovesSizesScalesAndBlocksTheCurrentScene()
    {
        var scene = new GameObject("HandlerScene", typeof(RectTransform)).AddComponent<UIScene>();
        var handler = new GameObject("box", typeof(RectTransform)).AddComponent<UIEventHandler>();
        handler.transform.SetParent(scene.transform, false);
        handler.SetPositionX(30);
        handler.SetPositionY(-20);
        handler.SetWidth(300);
        handler.SetHeight(50);
        handler.SetScale(2);
        var rt = (RectTransform)handler.transform;
        Assert.Equal(new Vector2(30, -20), rt.anchoredPosition);
        Assert.Equal(new Vector2(300, 50), rt.sizeDelta);
        Assert.Equal(new Vector3(2, 2, 1), rt.localScale);

        handler.SetTouchable(false);
        Assert.False(UISceneManager.current.GetComponent<CanvasGroup>().blocksRaycasts);
        handler.SetTouchable(true);
        Assert.True(UISceneManager.current.GetComponent<CanvasGroup>().blocksRaycasts);
    }
}
