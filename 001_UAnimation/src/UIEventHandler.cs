using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Setters for this object's anchored position, size delta and uniform scale, each taking one
/// argument so they can be bound to UnityEvents, plus a switch for raycast blocking on
/// UISceneManager.current.
/// </summary>
public class UIEventHandler : MonoBehaviour
{
    public void SetPositionX(float x)
    {
        Vector2 curPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, curPos.y);
    }

    public void SetPositionY(float y)
    {
        Vector2 curPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(curPos.x, y);
    }

    public void SetWidth(float width)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
    }

    public void SetHeight(float height)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }

    /// <summary>
    /// Z scale stays 1 while X and Y both take the value.
    /// </summary>
    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, 1);
    }

    public void SetTouchable(bool touchable)
    {
        // A CanvasGroup is added to the current scene object if missing; turning blocksRaycasts
        // off stops that object and its children from receiving pointer input.
        CanvasGroup canvasGroup = UISceneManager.current.GetComponent<CanvasGroup>();

        if(canvasGroup == null)
        {
            canvasGroup = UISceneManager.current.gameObject.AddComponent<CanvasGroup>();
        }
        canvasGroup.blocksRaycasts = touchable;
    }
}
