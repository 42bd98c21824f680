/*
 * Keeps another RectTransform, brother, placed beside this one on a chosen side, recomputing its
 * position on Start and whenever this rect's size changes.
 */
using UnityEngine;

public class UIConnectHelper : MonoBehaviour {
    public enum ConnectType
    {
        Left,
        Right,
        Top,
        Bottom
    }
    
    public ConnectType connectType = ConnectType.Right;
    /// <summary>
    /// The element moved by FitPosition; nothing happens while it is null.
    /// </summary>
    public RectTransform brother;
    public float spacing;

    private RectTransform _tr;
    public RectTransform rectTransform {
        get
        {
            if (_tr == null)
            {
                _tr = GetComponent<RectTransform>();
            }
            return _tr;
        }
    }

    void Start()
    {
        if (brother != null)
        {
            FitPosition();
        }
    }   

    void OnRectTransformDimensionsChange()
    {
        if (brother != null)
        {
            FitPosition();
        }
    }

    void FitPosition()
    {
        // The offset is half the sum of both sizes along the axis, plus spacing, which is added
        // with the same sign for every side. Example, Right with widths 100 and 60 and spacing 10:
        // brother x = this x + 80 + 10. For Top and Bottom the x is copied from this rect; for
        // Left and Right brother keeps its own y.
        switch (connectType)
        {
            case ConnectType.Bottom:
                {
                    brother.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y - ((rectTransform.rect.height + brother.rect.height) / 2) + spacing);
                    break;
                }
            case ConnectType.Top:
                {
                    brother.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + ((rectTransform.rect.height + brother.rect.height) / 2) + spacing);
                    break;
                }
            case ConnectType.Left:
                {
                    brother.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x - ((rectTransform.rect.width + brother.rect.width) / 2) + spacing, brother.anchoredPosition.y);
                    break;
                }
            case ConnectType.Right:
                {
                    brother.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + ((rectTransform.rect.width + brother.rect.width) / 2) + spacing, brother.anchoredPosition.y);
                    break;
                }
        }
    }
}
