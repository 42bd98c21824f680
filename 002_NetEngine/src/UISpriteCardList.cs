using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A ScrollRect list of cards that settles on one card at a time. Cards are evenly spaced along
/// the scroll axis, so card i of n sits at progress i / (n - 1): 0 is the top (or left) end and 1
/// the bottom (or right) end. Ending a drag scrolls to the nearest card and focuses it.
/// </summary>
public class UISpriteCardList : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    ScrollRect _scroll;

    [SerializeField]
    bool _isVertical;

    /// <summary>
    /// Seconds a focus move takes; the time grows from min to max with the share of the whole list
    /// it crosses.
    /// </summary>
    [SerializeField]
    float _minFocusTime = 0.1f;

    [SerializeField]
    float _maxFocusTime = 0.5f;

    [SerializeField]
    UnityEvent _onFocused = new UnityEvent();

    [SerializeField]
    UnityEvent _onLostFocused = new UnityEvent();

    int _focusedIndex = -1;

    /// <summary>
    /// Card count used instead of the content's active children while zero or more.
    /// </summary>
    int _overrideChildCount = -1;

    // the card a focus move is heading to, -1 when none runs
    int _targetIndex = -1;
    float _fromProgress;
    float _toProgress;
    float _focusDuration;
    float _focusTime;

    public ScrollRect scroll
    {
        get
        {
            if (_scroll == null)
            {
                _scroll = GetComponent<ScrollRect>();
            }
            return _scroll;
        }
        set
        {
            _scroll = value;
        }
    }

    public bool isVertical
    {
        get { return _isVertical; }
        set { _isVertical = value; }
    }

    public float minFocusTime
    {
        get { return _minFocusTime; }
        set { _minFocusTime = value; }
    }

    public float maxFocusTime
    {
        get { return _maxFocusTime; }
        set { _maxFocusTime = value; }
    }

    public UnityEvent onFocused
    {
        get { return _onFocused; }
        set { _onFocused = value; }
    }

    public UnityEvent onLostFocused
    {
        get { return _onLostFocused; }
        set { _onLostFocused = value; }
    }

    /// <summary>
    /// The focused card, or -1 while none is (during a drag or a focus move).
    /// </summary>
    public int focusedIndex
    {
        get { return _focusedIndex; }
    }

    int childCount
    {
        get
        {
            if (_overrideChildCount >= 0)
            {
                return _overrideChildCount;
            }
            int count = 0;
            RectTransform content = scroll.content;
            for (int i = 0; i < content.childCount; i++)
            {
                if (content.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Counts the cards as <paramref name="count"/> instead of the content's children; a negative
    /// count counts the children again.
    /// </summary>
    public void OverrideChildCount(int count)
    {
        _overrideChildCount = count;
    }

    float progress
    {
        get
        {
            return _isVertical ? 1 - scroll.verticalNormalizedPosition : scroll.horizontalNormalizedPosition;
        }
        set
        {
            if (_isVertical)
            {
                scroll.verticalNormalizedPosition = 1 - value;
            }
            else
            {
                scroll.horizontalNormalizedPosition = value;
            }
        }
    }

    float ProgressOf(int index)
    {
        int count = childCount;
        return count > 1 ? (float)index / (count - 1) : 0;
    }

    int NearestIndex()
    {
        int count = childCount;
        return Mathf.Clamp(Mathf.RoundToInt(Mathf.Clamp01(progress) * (count - 1)), 0, count - 1);
    }

    /// <summary>
    /// Scrolls to the card over a time between minFocusTime and maxFocusTime, then focuses it. An
    /// index out of range is clamped; with no card nothing happens.
    /// </summary>
    public void AutoFocus(int index)
    {
        if (childCount == 0)
        {
            return;
        }
        index = Mathf.Clamp(index, 0, childCount - 1);
        if (index != _focusedIndex)
        {
            LoseFocus();
        }
        scroll.StopMovement();
        _targetIndex = index;
        _fromProgress = progress;
        _toProgress = ProgressOf(index);
        _focusDuration = Mathf.Lerp(_minFocusTime, _maxFocusTime, Mathf.Abs(_toProgress - _fromProgress));
        _focusTime = 0;
    }

    /// <summary>
    /// Puts the card in place at once and focuses it.
    /// </summary>
    public void FocusImmediately(int index)
    {
        if (childCount == 0)
        {
            return;
        }
        index = Mathf.Clamp(index, 0, childCount - 1);
        if (index != _focusedIndex)
        {
            LoseFocus();
        }
        scroll.StopMovement();
        progress = ProgressOf(index);
        Focus(index);
    }

    void Focus(int index)
    {
        _targetIndex = -1;
        if (_focusedIndex == index)
        {
            return;
        }
        _focusedIndex = index;
        _onFocused.Invoke();
    }

    void LoseFocus()
    {
        if (_focusedIndex < 0)
        {
            return;
        }
        _focusedIndex = -1;
        _onLostFocused.Invoke();
    }

    /// <summary>
    /// A drag takes the list away from its card and stops any focus move.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        _targetIndex = -1;
        LoseFocus();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        AutoFocus(NearestIndex());
    }

    void Update()
    {
        if (_targetIndex < 0)
        {
            return;
        }
        _focusTime += Time.unscaledDeltaTime;
        float t = _focusDuration > 0 ? Mathf.Clamp01(_focusTime / _focusDuration) : 1;
        progress = Mathf.Lerp(_fromProgress, _toProgress, Mathf.SmoothStep(0, 1, t));
        if (t >= 1)
        {
            Focus(_targetIndex);
        }
    }

    void OnDestroy()
    {
        _onFocused = null;
        _onLostFocused = null;
    }
}
