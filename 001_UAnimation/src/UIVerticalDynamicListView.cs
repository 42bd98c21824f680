/*
 * Vertical form of the dynamic list. It builds a vertical item container and content fitter,
 * measures items by preferred height and uses the viewport height as view size. Spacing comes from
 * the item container's layout group and padding from the content's.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIVerticalDynamicListView : UIHorizontalOrVerticalDynamicList
{
    public UIVerticalDynamicListView() : base()
    {
    }

    [SerializeField] private RectTransform _viewPort;
    private VerticalLayoutGroup _containerLayout;
    private VerticalLayoutGroup _layout;

    protected override void BuildContentConfig()
    {
        BuildContentConfig(false);
    }

    protected override void BuildItemContainer()
    {
        BuildItemContainer(false);
    }

    protected override void SetLayoutMinSize(LayoutElement layout, float size)
    {
        SetLayoutMinSize(layout, size, false);
    }

    private VerticalLayoutGroup containerLayout
    {
        get
        {
            if (_containerLayout == null)
            {
                _containerLayout = itemContainer.GetComponent<VerticalLayoutGroup>();
            }

            return _containerLayout;
        }
    }

    protected override float spacing
    {
        get
        {
            // Spacing between items comes from the container's layout group, not the content's.
            return containerLayout.spacing;
        }
    }

    private VerticalLayoutGroup layout
    {
        get
        {
            if (_layout == null)
            {
                _layout = scrollRect.content.GetComponent<VerticalLayoutGroup>();
            }

            return _layout;
        }
    }

    protected override Vector2 contentPading
    {
        get
        {
            if (layout != null)
            {
                // x is the top and y the bottom padding of a VerticalLayoutGroup on the content
                // itself; both are zero when there is none.
                return new Vector2(layout.padding.top, layout.padding.bottom);
            }

            return new Vector2(0, 0);
        }
    }


    private float _progress;

    protected override void OnValueChanged(Vector2 progress)
    {
        base.OnValueChanged(progress);
        // A vertical normalized position of 1 is the top, so progress is 1 - y: 0 at the top and 1
        // at the bottom.
        this._progress = 1 - progress.y;
    }

    public override float progress
    {
        get { return this._progress; }
        set
        {
            // Stored first, so progress reads the new value even before the scroll event updates
            // it.
            _progress = value;
            this.scrollRect.verticalNormalizedPosition = 1 - value;
        }
    }

    protected override float nextFlexPreferSize
    {
        set { this._nextFlexRect.preferredHeight = value; }
    }

    protected override float preFlexPreferSize
    {
        set { this._preFlexRect.preferredHeight = value; }
    }

    protected override float GetPreferSize(RectTransform rect)
    {
        return LayoutUtility.GetPreferredHeight(rect);
    }

    protected override float viewSize
    {
        get
        {
            // The viewport is taken from the ScrollRect on first use when none was assigned.
            if (_viewPort == null)
            {
                _viewPort = this.scrollRect.viewport;
            }
            return this._viewPort.rect.height;
        }
    }
}
