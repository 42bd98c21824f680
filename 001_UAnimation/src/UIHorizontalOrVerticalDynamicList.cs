/*
 * Runs a virtualized scroll list. Only items whose data falls inside the visible range get a
 * RectTransform from onRequestItem. They sit under an item container between two spacer
 * LayoutElements, whose preferred sizes stand in for the unrendered items before and after. Item
 * sizes come from minItemSize until rendered items are measured, then from per-index overrides.
 * Setup and the data-changing methods only record lists and set a dirty flag; Update later runs
 * MakeUpdate, which measures, computes the new range, re-requests changed items and then trims or
 * extends the range. Subclasses supply the axis: spacing, padding, view size, progress and
 * measurement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public abstract class UIHorizontalOrVerticalDynamicList : MonoBehaviour
{
    /// <summary>
    /// Spacer before the rendered items; MakeUpdate gives it the combined size of the skipped
    /// leading items.
    /// </summary>
    [SerializeField] protected LayoutElement _preFlexRect;
    [SerializeField] protected LayoutElement _nextFlexRect;
    [SerializeField] private RectTransform _itemContainer;
    /// <summary>
    /// Supplies a RectTransform for a data object and its index; a null result leaves that slot
    /// unrendered.
    /// </summary>
    private Func<object, int, RectTransform> _onRequestItem;
    /// <summary>
    /// Receives recycled items; when it is not set, recycled items are destroyed.
    /// </summary>
    private Action<RectTransform> _onReleaseItem;
    /// <summary>
    /// Current data; null until Setup runs, and MakeUpdate does nothing before that.
    /// </summary>
    private List<object> _datas;
    private bool _dirty;
    /// <summary>
    /// Decides whether the old and new entries at the same index may keep their rendered item.
    /// </summary>
    private Func<object, object, bool> _comparsion;
    /// <summary>
    /// Data as it was at the last update, kept until MakeUpdate compares it with _datas and then
    /// clears it.
    /// </summary>
    private List<object> _oldDatas;
    private bool _itemSizeDirty;
    /// <summary>
    /// Data indices of the first and last rendered item, matching _renderTransforms in order; an
    /// end below the start (end -1 after Setup) means nothing is rendered.
    /// </summary>
    private int _renderDataStartIndex;
    private int _renderDataEndIndex;

    protected abstract void BuildItemContainer();

    protected abstract void BuildContentConfig();

    protected abstract void SetLayoutMinSize(LayoutElement layout, float size);

    protected abstract float spacing { get; }

    protected abstract Vector2 contentPading { get; }

    public abstract float progress { get; set; }

    protected abstract float preFlexPreferSize { set; }
    protected abstract float nextFlexPreferSize { set; }

    protected abstract float GetPreferSize(RectTransform rect);

    protected abstract float viewSize { get; }


    /// <summary>
    /// Measured or caller-given sizes keyed by data index; indices without an entry count as
    /// _minItemSize.
    /// </summary>
    private Dictionary<int, float> _overrideItemSize = new Dictionary<int, float>();
    private float _minItemSize = 10;
    /// <summary>
    /// Data indices to re-request on the next update even when the comparison reports them
    /// unchanged.
    /// </summary>
    private HashSet<int> _forceDirtyMap = new HashSet<int>();
    private List<RectTransform> _renderTransforms = new List<RectTransform>();

    public RectTransform itemContainer
    {
        get { return _itemContainer; }
    }

    public ScrollRect scrollRect
    {
        // Looked up on each access; RequireComponent keeps it present.
        get { return GetComponent<ScrollRect>(); }
    }

    public Func<object, int, RectTransform> onRequestItem
    {
        set { _onRequestItem = value; }
    }

    public Action<RectTransform> onReleaseItem
    {
        set { _onReleaseItem = value; }
    }

    /// <summary>
    /// Builds the spacers, container and fitter before OnEnable touches the spacers.
    /// </summary>
    void Awake()
    {
        Reset();
    }

    /// <summary>
    /// Reuses children named PreFlexRect and NextFlexRect when the fields are empty, creating them
    /// otherwise, and gives each a LayoutElement; PreFlexRect goes first among the content's
    /// children and NextFlexRect last.
    /// </summary>
    private void BuildFlexRect()
    {
        if (_preFlexRect == null)
        {
            Transform preFlexRect = scrollRect.content.Find("PreFlexRect");
            if (preFlexRect == null)
            {
                preFlexRect = new GameObject("PreFlexRect").AddComponent<RectTransform>();
                preFlexRect.SetParent(scrollRect.content);
                preFlexRect.localScale = Vector3.one;
                preFlexRect.localPosition = Vector3.zero;
                preFlexRect.SetAsFirstSibling();
            }

            _preFlexRect = preFlexRect.GetComponent<LayoutElement>();
            if (_preFlexRect == null)
            {
                _preFlexRect = preFlexRect.gameObject.AddComponent<LayoutElement>();
            }
        }

        if (_nextFlexRect == null)
        {
            Transform nextFiexRect = scrollRect.content.Find("NextFlexRect");
            if (nextFiexRect == null)
            {
                nextFiexRect = new GameObject("NextFlexRect").AddComponent<RectTransform>();
                nextFiexRect.SetParent(scrollRect.content);
                nextFiexRect.localPosition = Vector3.zero;
                nextFiexRect.localScale = Vector3.one;
                nextFiexRect.SetAsLastSibling();
            }

            _nextFlexRect = nextFiexRect.GetComponent<LayoutElement>();
            if (_nextFlexRect == null)
            {
                _nextFlexRect = nextFiexRect.gameObject.AddComponent<LayoutElement>();
            }
        }
    }

    /// <summary>
    /// Creates the container with a layout group along the list axis; sibling index 1 puts it right
    /// after PreFlexRect, which is why BuildFlexRect runs first in Reset.
    /// </summary>
    protected void BuildItemContainer(bool horizontal)
    {
        if (_itemContainer == null)
        {
            _itemContainer = scrollRect.content.Find("ItemContainer") as RectTransform;
            if (_itemContainer == null)
            {
                _itemContainer = new GameObject("ItemContainer").AddComponent<RectTransform>();
                if (!horizontal)
                {
                    VerticalLayoutGroup verticalLayout = _itemContainer.GetComponent<VerticalLayoutGroup>();
                    if (verticalLayout == null)
                    {
                        verticalLayout = _itemContainer.gameObject.AddComponent<VerticalLayoutGroup>();
                    }
                }
                else
                {
                    HorizontalLayoutGroup horitzontalLayout = _itemContainer.GetComponent<HorizontalLayoutGroup>();
                    if (horitzontalLayout == null)
                    {
                        horitzontalLayout = _itemContainer.gameObject.AddComponent<HorizontalLayoutGroup>();
                    }
                }

                _itemContainer.SetParent(scrollRect.content);
                _itemContainer.localPosition = Vector3.zero;
                _itemContainer.localScale = Vector3.one;
                _itemContainer.SetSiblingIndex(1);
            }
        }
    }

    /// <summary>
    /// An existing ContentSizeFitter is left as it is; a new one fits preferred size along the
    /// scroll axis only.
    /// </summary>
    protected void BuildContentConfig(bool horizontal)
    {
        ContentSizeFitter fitter = scrollRect.content.GetComponent<ContentSizeFitter>();
        if (fitter == null)
        {
            fitter = scrollRect.content.gameObject.AddComponent<ContentSizeFitter>();
            fitter.verticalFit = horizontal ? ContentSizeFitter.FitMode.Unconstrained : ContentSizeFitter.FitMode.PreferredSize;
            fitter.horizontalFit = horizontal ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
        }
    }

    private void Reset()
    {
        BuildFlexRect();
        BuildItemContainer();
        BuildContentConfig();
    }

    void OnEnable()
    {
        _preFlexRect.gameObject.SetActive(true);
        _nextFlexRect.gameObject.SetActive(true);
        scrollRect.onValueChanged.AddListener(OnValueChanged);
    }

    void OnDisable()
    {
        scrollRect.onValueChanged.RemoveListener(OnValueChanged);
    }

    /// <summary>
    /// Releases rendered items while the release callback is still set.
    /// </summary>
    void OnDestroy()
    {
        RecycleAll();
        _onReleaseItem = null;
        _onRequestItem = null;
        this._comparsion = null;
    }

    /// <summary>
    /// Any scroll movement schedules a range update.
    /// </summary>
    protected virtual void OnValueChanged(Vector2 progress)
    {
        _dirty = true;
    }

    public float minItemSize
    {
        get { return _minItemSize; }
    }

    /// <summary>
    /// Starts the list over. It rebuilds the structure if needed, releases all rendered items,
    /// drops measured sizes, empties the render range and scrolls to the start. The data is copied,
    /// and comparsion is used by later updates to decide which items to keep.
    /// </summary>
    public virtual void Setup(object[] datas, float minItemSize, Func<object, object, bool> comparsion)
    {
        Reset();
        _minItemSize = minItemSize;
        _oldDatas = null;
        _datas = new List<object>(datas);
        _nextFlexRect.preferredHeight = 0;
        _preFlexRect.preferredHeight = 0;
        _dirty = true;
        _renderDataStartIndex = 0;
        _renderDataEndIndex = -1;
        this._comparsion = comparsion;
        RecycleAll();
        _overrideItemSize.Clear();
        progress = 0;
    }

    private void RecycleAll()
    {
        while (_renderTransforms.Count > 0)
        {
            RecycleItem(0);
        }
    }


    /// <summary>
    /// Not called by any code here. It clamps the rendered range so it ends at the last old index,
    /// e.g. end 9 with 8 old items shifts both ends down by 2.
    /// </summary>
    private void FixOldRendererRange()
    {
        if (_oldDatas == null) return;
        int deltaEndIndex = _renderDataEndIndex - _oldDatas.Count + 1;
        if (deltaEndIndex > 0)
        {
            _renderDataEndIndex -= deltaEndIndex;
            _renderDataStartIndex -= deltaEndIndex;
            if (_renderDataStartIndex < 0)
            {
                _renderDataStartIndex = 0;
            }
        }
    }

    /// <summary>
    /// Keeps the previous list as _oldDatas, so the next update can reuse items wherever the
    /// comparison holds at the same index.
    /// </summary>
    public void UpdateDatas(object[] datas)
    {
        this._oldDatas = _datas;
        this._datas = new List<object>(datas);
        _dirty = true;
    }

    public void MarkItemsDirty(int[] itemIndexs)
    {
        for (int i = 0; i < itemIndexs.Length; i++)
        {
            _forceDirtyMap.Add(itemIndexs[i]);
        }

        _dirty = true;

        // Reusing the current list as the old one makes the next update run its comparison pass,
        // where the marked indices are re-requested.
        if (this._oldDatas == null)
        {
            _oldDatas = _datas;
        }
    }

    public void MarkItemDirty(int itemIndex)
    {
        _forceDirtyMap.Add(itemIndex);
        _dirty = true;

        if (this._oldDatas == null)
        {
            _oldDatas = _datas;
        }
    }


    /// <summary>
    /// Clears by calling Setup with no data, keeping the current minimum size and comparison.
    /// </summary>
    public void Clear()
    {
        this.Setup(new object[0], _minItemSize, this._comparsion);
    }

    public void AppendData(object[] appendDatas)
    {
        if (this._oldDatas == null)
        {
            _oldDatas = _datas;
        }
        // Copying before adding leaves the list held in _oldDatas untouched. Old data is captured
        // only once between updates, so several changes are all compared against the list from the
        // last update.
        _datas = new List<object>(_datas);
        _datas.AddRange(appendDatas);

        _dirty = true;
    }

    public void InsertDataFront(object[] insertDatas)
    {
        if (this._oldDatas == null)
        {
            _oldDatas = _datas;
        }
        _datas = new List<object>(_datas);
        _datas.InsertRange(0, insertDatas);
        _dirty = true;
    }

    public void InsertData(int index, object[] insertDatas)
    {
        if (this._oldDatas == null)
        {
            _oldDatas = _datas;
        }
        _datas = new List<object>(_datas);
        _datas.InsertRange(index, insertDatas);

        _dirty = true;
    }

    /// <summary>
    /// Sizes are stored per data index; any call marks sizes and layout dirty, even when the value
    /// is unchanged.
    /// </summary>
    public void OverrideItemSize(int dataIndex, float size)
    {
        if (!_overrideItemSize.ContainsKey(dataIndex))
        {
            _overrideItemSize.Add(dataIndex, size);
        }
        else if (_overrideItemSize[dataIndex] != size)
        {
            _overrideItemSize[dataIndex] = size;
        }

        _itemSizeDirty = true;
        _dirty = true;
    }

    protected void SetLayoutMinSize(LayoutElement layout, float size, bool horizontal)
    {
        if (horizontal)
            layout.minWidth = size;
        else
            layout.minHeight = size;
    }

    /// <summary>
    /// Asks the caller for an item, parents it to the container at siblingIndex, records it at
    /// renderIndex and gives it minItemSize as its minimum along the axis. An exception from the
    /// callback is logged and returns null, as does a null item. Either way nothing is added, so
    /// the rendered list can be shorter than the range, which TryUpdateItemSize reports.
    /// </summary>
    private RectTransform RequestItem(int dataIndex,
        int renderIndex,
        int siblingIndex)
    {
        try
        {
            object data = _datas[dataIndex];
            RectTransform rect = _onRequestItem(data, dataIndex);
            if (rect == null) return null;
            rect.SetParent(_itemContainer, false);
            rect.SetSiblingIndex(siblingIndex);
            LayoutElement layout = rect.GetComponent<LayoutElement>();
            if (layout == null)
            {
                layout = rect.gameObject.AddComponent<LayoutElement>();
            }

            _renderTransforms.Insert(renderIndex, rect);
            _itemSizeDirty = true;
            SetLayoutMinSize(layout, _minItemSize);
            return rect;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }


    private void RecycleItem(RectTransform item)
    {
        item.gameObject.SetActive(false);

        if (_onReleaseItem != null)
        {
            _onReleaseItem(item);
        }
        else
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Returns the released item's sibling index, so a replacement can be put in the same place.
    /// </summary>
    private int RecycleItem(int renderIndex)
    {
        RectTransform rect = _renderTransforms[renderIndex];
        int siblingIndex = rect.GetSiblingIndex();
        _renderTransforms.RemoveAt(renderIndex);
        rect.gameObject.SetActive(false);

        if (_onReleaseItem != null)
        {
            _onReleaseItem(rect);
        }
        else
        {
            UnityEngine.Object.Destroy(rect.gameObject);
        }

        return siblingIndex;
    }

    /// <summary>
    /// Every item adds its size plus one spacing, then both paddings are added; e.g. sizes 10, 30,
    /// 10 with spacing 2 and padding 5 and 5 give 50 + 6 + 10 = 66.
    /// </summary>
    public float contentSize
    {
        get
        {
            float size = 0;
            for (int i = 0; i < _datas.Count; i++)
            {
                if (_overrideItemSize.ContainsKey(i))
                {
                    size += _overrideItemSize[i];
                }
                else
                {
                    size += _minItemSize;
                }

                size += spacing;
            }

            size += contentPading.x + contentPading.y;
            return size;
        }
    }

    /// <summary>
    /// Inclusive range with only the leading padding; a toDataIndex below fromDataIndex yields the
    /// padding alone, which CalculateProgress uses for index 0.
    /// </summary>
    public float CalculateContentSize(int fromDataIndex, int toDataIndex)
    {
        float size = 0;
        size += contentPading.x;
        for (int i = fromDataIndex; i <= toDataIndex; i++)
        {
            if (_overrideItemSize.ContainsKey(i))
            {
                size += _overrideItemSize[i];
            }
            else
            {
                size += _minItemSize;
            }

            size += spacing;
        }

        return size;
    }

    /// <summary>
    /// Walks forward adding size plus spacing and returns the first item whose end passes
    /// preViewSize; preContentSize is the total before that item and sizes the leading spacer. E.g.
    /// size 10, spacing 2, preViewSize 25: totals 12, 24, 36 give index 2 with 24. If nothing
    /// passes, it returns the last index with the full total, or -1 for empty data.
    /// </summary>
    private int IndexRenderStart(float preViewSize, out float preContentSize)
    {
        float size = 0;

        for (int i = 0; i < _datas.Count; i++)
        {
            preContentSize = size;
            if (_overrideItemSize.ContainsKey(i))
            {
                size += _overrideItemSize[i];
            }
            else
            {
                size += this._minItemSize;
            }

            size += spacing;

            if (size > preViewSize)
            {
                return i;
            }
        }

        preContentSize = size;
        return _datas.Count - 1;
    }

    /// <summary>
    /// Mirrors IndexRenderStart from the end: it returns the last item whose trailing total passes
    /// nextViewSize, with the size after it in nextContentSize, or 0 if none passes.
    /// </summary>
    private int IndexRenderEnd(float nextViewSize, out float nextContentSize)
    {
        float size = 0;

        for (int i = _datas.Count - 1; i >= 0; i--)
        {
            nextContentSize = size;
            if (_overrideItemSize.ContainsKey(i))
            {
                size += _overrideItemSize[i];
            }
            else
            {
                size += this._minItemSize;
            }

            size += spacing;

            if (size > nextViewSize)
            {
                return i;
            }
        }

        nextContentSize = size;
        return 0;
    }

    public int IndexOfData(object data)
    {
        return _datas.IndexOf(data);
    }

    public RectTransform IndexOfRendererByData(object data)
    {
        int index = _datas.IndexOf(data);
        return IndexOfRenderer(index);
    }

    /// <summary>
    /// Render list positions are data indices offset by _renderDataStartIndex; indices outside the
    /// rendered items give null.
    /// </summary>
    public RectTransform IndexOfRenderer(int dataIndex)
    {
        int index = dataIndex - _renderDataStartIndex;
        if (index < 0 || index > _renderTransforms.Count - 1)
        {
            return null;
        }

        return _renderTransforms[index];
    }

    public object GetData(int index)
    {
        if (index < 0 || index >= _datas.Count)
        {
            throw new ArgumentOutOfRangeException("index", "index = " + index);
        }

        return _datas[index];
    }

    public int dataCount
    {
        get { return _datas.Count; }
    }

    public int renderDataStartIndex
    {
        get { return _renderDataStartIndex; }
    }

    public int renderDataEndIndex
    {
        get { return _renderDataEndIndex; }
    }


    /// <summary>
    /// Fraction of the scrollable distance that lies before dataIndex, e.g. 60 before it with
    /// content 200 and view 50 gives 0.4.
    /// </summary>
    public float CalculateProgress(int dataIndex)
    {
        float preSize = CalculateContentSize(0, dataIndex - 1);
        float scrollableSize = this.contentSize - viewSize;
        return preSize / scrollableSize;
    }

    /// <summary>
    /// Measures each rendered item with GetPreferSize and stores the result as that index's
    /// override; runs only when RequestItem or OverrideItemSize has set the flag.
    /// </summary>
    private void TryUpdateItemSize()
    {
        if (_itemSizeDirty)
        {
            for (int i = _renderDataStartIndex; i <= _renderDataEndIndex; i++)
            {
                int renderIndex = i - _renderDataStartIndex;
                if (renderIndex < _renderTransforms.Count)
                {
                    float size = GetPreferSize(_renderTransforms[renderIndex]);
                    OverrideItemSize(i, size);
                }
                else
                {
                    Debug.LogWarningFormat("Index Outof Render Transforms, size = {0},index = {1}",
                        _renderTransforms.Count, renderIndex);
                }
            }

            _itemSizeDirty = false;
        }
    }

    private void MakeUpdate()
    {
        if (this._datas == null)
        {
            return;
        }

        TryUpdateItemSize();

        float wholeContentSize = this.contentSize;
        float normalized = progress;
        float viewSize = this.viewSize;
        float scrollValidContentSize = wholeContentSize - viewSize;
        if (scrollValidContentSize < 0) scrollValidContentSize = 0;

        // currentValue is the length of items scrolled past at the start and nextValue the length
        // left beyond the view; e.g. content 200, view 50, no padding and progress 0.5 give 75
        // each.
        float currentValue = scrollValidContentSize * normalized - contentPading.x;
        float nextValue = scrollValidContentSize - (currentValue + contentPading.x) - contentPading.y;
        if (currentValue < 0) currentValue = 0;
        if (nextValue < 0) nextValue = 0;

        float preContentSize;
        int preRenderIndex = IndexRenderStart(currentValue, out preContentSize);
        float nextContentSize;
        int nextRenderIndex = IndexRenderEnd(nextValue, out nextContentSize);

        // An empty list makes IndexRenderStart return -1, so it is clamped to 0.
        if (preRenderIndex < 0) preRenderIndex = 0;
        if (nextRenderIndex > this._datas.Count - 1) nextRenderIndex = this._datas.Count - 1;

        // The spacers take the size of the skipped items, so the scroll content keeps its full
        // length.
        preFlexPreferSize = preContentSize;
        nextFlexPreferSize = nextContentSize;

        // Only indices in both the old and the new range can reuse an existing item; the others
        // are handled by the trimming and extending below.
        int forceBeginIndex = Mathf.Max(_renderDataStartIndex, preRenderIndex);
        int forceEnd = Mathf.Min(_renderDataEndIndex, nextRenderIndex);

        while (forceBeginIndex <= forceEnd && _oldDatas != null &&
               _oldDatas.Count > 0)
        {
            // Indices beyond the old list always count as changed and are replaced.
            if (forceBeginIndex < _oldDatas.Count)
            {
                object oldData = _oldDatas[forceBeginIndex];
                object newData = _datas[forceBeginIndex];
                if (this._comparsion(oldData, newData)
                    && !_forceDirtyMap.Contains(forceBeginIndex))
                {
                    forceBeginIndex++;
                    continue;
                }
            }

            //强制最近Dirty
            _forceDirtyMap.Remove(forceBeginIndex);
            int forceRenderIndex = forceBeginIndex - _renderDataStartIndex;
            // The replacement takes the old item's render index and sibling index, so the order
            // stays intact.
            int putIndex = RecycleItem(forceRenderIndex);
            RectTransform requestedRect =
                RequestItem(forceBeginIndex,
                    forceRenderIndex,
                    putIndex);
            forceBeginIndex++;
        }

        // Clearing the old list ends comparison until the next data change.
        _oldDatas = null;

        // Drops items from the front until the start reaches the new start or none are left, then
        // sets the start; this also covers a jump past the whole old range.
        if (preRenderIndex > _renderDataStartIndex)
        {
            while (_renderTransforms.Count > 0)
            {
                RecycleItem(0);
                _renderDataStartIndex++;
                if (preRenderIndex == _renderDataStartIndex) break;
            }

            _renderDataStartIndex = preRenderIndex;
        }

        // Trims from the back the same way.
        if (nextRenderIndex < _renderDataEndIndex)
        {
            while (_renderTransforms.Count > 0)
            {
                RecycleItem(_renderTransforms.Count - 1);
                _renderDataEndIndex--;
                if (nextRenderIndex == _renderDataEndIndex) break;
            }

            _renderDataEndIndex = nextRenderIndex;
        }

        // Requests downward, inserting each at render and sibling index 0, so the new items end up
        // in ascending order before the existing ones. Starting no later than nextRenderIndex
        // avoids requesting past the new end when the old range was fully trimmed.
        if (preRenderIndex < _renderDataStartIndex)
        {
            for (int i = Mathf.Min(this._renderDataStartIndex - 1, nextRenderIndex);
                i >= preRenderIndex;
                i--)
            {
                RectTransform requestedRect = RequestItem(i, 0, 0);
            }

            _renderDataStartIndex = preRenderIndex;
        }

        // Appends after the container's last child; starting no earlier than preRenderIndex skips
        // indices before the new start.
        if (nextRenderIndex > _renderDataEndIndex)
        {
            for (int i = Mathf.Max(this._renderDataEndIndex + 1, preRenderIndex);
                i <= nextRenderIndex;
                i++)
            {
                RequestItem(i, _renderTransforms.Count,
                    _itemContainer.childCount);
            }

            _renderDataEndIndex = nextRenderIndex;
        }

        // Measures the items requested in this pass.
        TryUpdateItemSize();
    }

    void Update()
    {
        UpdateIfDirty();
    }

    /// <summary>
    /// Runs MakeUpdate only after something has set the dirty flag; Update calls this every frame,
    /// and callers can call it to apply changes at once.
    /// </summary>
    public void UpdateIfDirty()
    {
        if (_dirty)
        {
            MakeUpdate();
            _dirty = false;
        }
    }
}
