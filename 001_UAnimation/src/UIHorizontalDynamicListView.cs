/*
 * Horizontal version of a dynamic list built on a ScrollRect. Each abstract size, padding and
 * progress member is mapped to widths, left/right padding and the horizontal normalized position,
 * and the build steps forward to shared helpers with a true flag. Scroll progress is cached both
 * from the scroll callback and from the setter.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class UIHorizontalDynamicListView : UIHorizontalOrVerticalDynamicList
{
    [SerializeField]
    private RectTransform _viewPort = null;

    private float _progress = 0;

    private HorizontalLayoutGroup _layout = null;
    protected override void BuildContentConfig()
    {
        BuildContentConfig(true);
    }

    protected override void BuildItemContainer()
    {
        BuildItemContainer(true);
    }

    protected override void SetLayoutMinSize(LayoutElement layout, float size)
    {
        SetLayoutMinSize(layout, size, true);
    }

    protected override float spacing
    {
        get
        {
            // The spacing is read from the item container's layout group on every access rather
            // than cached.
            return itemContainer.GetComponent<HorizontalLayoutGroup>().spacing;
        }
    }

    protected override void OnValueChanged(Vector2 progress)
    {
        base.OnValueChanged(progress);

        // Only the x component is kept, where 0 is the left edge and 1 the right.
        _progress = progress.x;
    }

    public override float progress
    {
        get
        {
            return _progress;
        }
        set
        {
            // The cached value is updated first, so the getter returns the requested value before
            // the scroll callback fires.
            _progress = value;

            scrollRect.horizontalNormalizedPosition = value;
        }
    }

    protected override float nextFlexPreferSize
    {
        set
        {
            _nextFlexRect.preferredWidth = value;
        }
    }


    protected override float preFlexPreferSize
    {
        set
        {
            _preFlexRect.preferredWidth = value;
        }
    }

    protected override float GetPreferSize(RectTransform rect)
    {
        return LayoutUtility.GetPreferredWidth(rect);
    }

    protected override Vector2 contentPading
    {
        get
        {
            if(_layout == null)
            {
                // A found group is cached; if none is found, the lookup repeats on later reads and
                // zero padding is returned.
                _layout = GetComponent<HorizontalLayoutGroup>();
            }

            if(_layout != null)
            {
                // x holds the left padding and y the right, so padding 10 and 20 gives (10, 20).
                return new Vector2(_layout.padding.left, _layout.padding.right);
            }
            return new Vector2(0, 0);
        }
    }

    protected override float viewSize
    {
        get
        {
            if(_viewPort == null)
            {
                // When no viewport was assigned in the inspector, the ScrollRect's viewport is
                // used.
                _viewPort = scrollRect.viewport;
            }
            return _viewPort.rect.width; 
        }
    }

    public RectTransform viewPort
    {
        get
        {
            return _viewPort;
        }
        set
        {
            _viewPort = value;
        }
    }
}
