/*
 * Shows a long list of data objects as a grid of reused GameObjects under a ScrollRect's content,
 * creating only the cells that fall inside the visible window. Public methods such as Setup,
 * UpdateDatas, OverrideItemSize and LocateTo only store values and raise dirty flags.
 * UpdateImmediate, run each LateUpdate, applies them in a fixed order: layout parameters and
 * content pivot, line heights, content size, a pending jump, then the visible item set. Positions
 * are worked out in a flow space, where x runs across a line and y runs along the scroll axis, and
 * are then mapped into content space by a function picked per direction. Items come from and go
 * back to caller callbacks, and a map from item to data lets a refresh decide whether an item can
 * be kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// LateUpdate, OnEnable and OnValidate also run in the editor, but UpdateImmediate does nothing
/// until Setup has supplied data.
/// </summary>
[ExecuteInEditMode]
public class FastTableView : MonoBehaviour
{
	/// <summary>
	/// Cell size in content units (width, height); JudgeLayoutParams swaps it into flow space for
	/// horizontal flows.
	/// </summary>
	[SerializeField] Vector2 _itemSize = new Vector2(100, 100);
	[SerializeField] RectTransform _contentNode;
	[SerializeField] ScrollRect _scrollRect;
	/// <summary>
	/// The four paddings are content-space sides; JudgeLayoutParams maps them to flow-space sides
	/// per direction.
	/// </summary>
	[SerializeField] float _paddingLeft;
	[SerializeField] float _paddingRight;
	[SerializeField] float _paddingTop;
	[SerializeField] float _paddingBottom;
	/// <summary>
	/// Gap between neighbouring cells, x across and y down in content space; swapped for horizontal
	/// flows like the item size.
	/// </summary>
	[SerializeField] Vector2 _interval;
	/// <summary>
	/// Chooses the scroll axis and which edge the first line sits on.
	/// </summary>
	[SerializeField] FlexDirection _flexDirection = FlexDirection.TopToBottom;
	/// <summary>
	/// Reverse starts each line from the opposite edge: the right edge for vertical flows, the top
	/// edge for horizontal ones.
	/// </summary>
	[SerializeField] AlignDirection _alignDirection = AlignDirection.Normal;

	/// <summary>
	/// Stays null until Setup, and UpdateImmediate returns early while it is null.
	/// </summary>
	List<object> _datas;
	/// <summary>
	/// Asked for a new item with the data and its index; the result is parented under the content
	/// and needs a RectTransform.
	/// </summary>
	Func<object, int, GameObject> _onRequest;
	Action<GameObject> _onRelease;
	/// <summary>
	/// Called with data, index and item whenever an item is bound or rebound to data.
	/// </summary>
	Action<object, int, GameObject> _onRefresh;
	/// <summary>
	/// Gets new data, the item's previous data and the index for a cell that stays visible;
	/// returning true makes that item be released and requested again.
	/// </summary>
	Func<object, object, int, bool> _onDetermineRelease;

	/// <summary>
	/// Dirty flags are set by the public methods and cleared by the UpdateImmediate step that
	/// consumes them.
	/// </summary>
	bool _layoutParamsDirty = false;
	bool _dataDirty = false;
	bool _contentSizeDirty = false;
	bool _allItemPositionDirty = false;

	/// <summary>
	/// Cached result of JudgeLayoutParams; every position, range and size calculation reads it, so
	/// it must be computed before any of them runs.
	/// </summary>
	LayoutParams _layoutParams;
	/// <summary>
	/// The data each live item was last refreshed with, read back as the old data for
	/// _onDetermineRelease.
	/// </summary>
	Dictionary<GameObject, object> _itemToData = new Dictionary<GameObject, object>();

	/// <summary>
	/// Starts true so the first update fills the view.
	/// </summary>
	bool _visibleRectDirty = true;
	/// <summary>
	/// Double buffer of data index to item: the swap map is rebuilt on each recalculation and then
	/// exchanged with _visibleItems.
	/// </summary>
	Dictionary<int, GameObject> _visibleItemsSwap = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> _visibleItems = new Dictionary<int, GameObject>();
	/// <summary>
	/// Indices whose items need their anchoredPosition set when not every position is dirty.
	/// </summary>
	HashSet<int> _positionDirtyItems = new HashSet<int>();
	/// <summary>
	/// Pending index for LocateTo; -1 means no jump is waiting.
	/// </summary>
	int _forceLocateToIndex = -1;

	/// <summary>
	/// Reused buffer, so the range scan does not allocate a list on each recalculation.
	/// </summary>
	List<int> _tempList = new List<int>();

	/// <summary>
	/// Height of each line that has overrides, keyed by line index and kept sorted, because the
	/// range and size scans walk these lines in order and fill the gaps with the default item
	/// height.
	/// </summary>
	SortedList<int, float> _overrideLineHeight = new SortedList<int, float>();
	/// <summary>
	/// Lines whose override height must be rebuilt from _overrideItemHeight before it is read.
	/// </summary>
	HashSet<int> _overrideLineDirty = new HashSet<int>();
	/// <summary>
	/// Override extent of single items along the scroll axis, keyed by data index; any data change
	/// clears all three override collections.
	/// </summary>
	Dictionary<int, float> _overrideItemHeight = new Dictionary<int, float>();

	public RectTransform contentNode
	{
		get
		{
			// Falls back to the ScrollRect's content when no node was assigned.
			if (_contentNode == null)
			{
				_contentNode = scrollRect.content;
			}
			return _contentNode;
		}

		set
		{
			_contentNode = value;
		}
	}

	public ScrollRect scrollRect
	{
		get
		{
			// Falls back to a ScrollRect on the same GameObject.
			if (_scrollRect == null)
			{
				_scrollRect = GetComponent<ScrollRect>();
			}
			return _scrollRect;
		}
		set
		{
			_scrollRect = value;
		}
	}

	RectTransform viewport
	{
		get
		{
			// The size of this component's own RectTransform is used as the size of the visible
			// window.
			return transform as RectTransform;
		}
	}

	public GameObject GetItemByIndex(int index)
	{
		// Null when the index is not inside the current visible set, even if it is a valid data
		// index.
		GameObject found = null;
		_visibleItems.TryGetValue(index, out found);
		return found;
	}

	public object GetDataByIndex(int index)
	{
		// Out-of-range indices give null rather than throwing.
		if (index < 0 || index >= _datas.Count)
		{
			return null;
		}
		return _datas[index];
	}

	public void Setup(FastTableView.FastTableConfig cfg)
	{
        _itemToData.Clear();

		// Only the config values that are set replace the serialized ones; interval and directions
		// always keep their inspector values.
		if (cfg.itemSize != null)
		{
			_itemSize = cfg.itemSize.Value;
		}
		if (cfg.paddingLeft != null)
		{
			_paddingLeft = cfg.paddingLeft.Value;
		}
		if (cfg.paddingRight != null)
		{
			_paddingRight = cfg.paddingRight.Value;
		}
		if (cfg.paddingTop != null)
		{
			_paddingTop = cfg.paddingTop.Value;
		}
		if (cfg.paddingBottom != null)
		{
			_paddingBottom = cfg.paddingBottom.Value;
		}
		
		_onRequest = cfg.onRequest;
		// The array is copied, so later changes to the caller's array have no effect until data is
		// pushed again.
		_datas = new List<object>(cfg.datas);
		_onRequest = cfg.onRequest;
		_onRelease = cfg.onRelease;
		_onRefresh = cfg.onRefresh;
		_onDetermineRelease = cfg.onDetermineRelease;
		_overrideLineHeight.Clear();
		_overrideItemHeight.Clear();
		_overrideLineDirty.Clear();

		_visibleRectDirty = true;
		// Setup is the only data method that also marks the layout parameters dirty.
		_layoutParamsDirty = true;
		_dataDirty = true;
		_contentSizeDirty = true;
		_allItemPositionDirty = true;

	}

	public void UpdateDatas(object[] datas)
	{
		// Layout parameters are kept; overrides are dropped because they are keyed by data index
		// and would point at the wrong items.
		_datas = new List<object>(datas);
		_visibleRectDirty = true;
		_dataDirty = true;
		_contentSizeDirty = true;
		_allItemPositionDirty = true;

		_overrideLineHeight.Clear();
		_overrideItemHeight.Clear();
		_overrideLineDirty.Clear();
	}

	public void UpdateData(int index, object data)
	{
		// An out-of-range index throws inside the try, is logged with the data count, and leaves
		// every flag unchanged.
		try
		{
			_datas[index] = data;
			_visibleRectDirty = true;
			_dataDirty = true;
			_contentSizeDirty = true;
			_allItemPositionDirty = true;
			_overrideLineHeight.Clear();
			_overrideItemHeight.Clear();
			_overrideLineDirty.Clear();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + ", Index = " + index + ",Data Count = " + _datas.Count);
		}
	}
	
	public void AppendDatas(object[] datas)
	{
		// Needs _datas from an earlier Setup or UpdateDatas.
		_datas.AddRange(datas);
		_visibleRectDirty = true;
		_dataDirty = true;
		_contentSizeDirty = true;
		_allItemPositionDirty = true;
		_overrideLineHeight.Clear();
		_overrideItemHeight.Clear();
		_overrideLineDirty.Clear();
	}

	public void InsertDatas(int index,object[] datas)
	{
		// Valid index range is 0 through dataCount; every later item shifts, so overrides are
		// cleared as well.
		_datas.InsertRange(index, datas);
		_visibleRectDirty = true;
		_dataDirty = true;
		_contentSizeDirty = true;
		_allItemPositionDirty = true;
		_overrideLineHeight.Clear();
		_overrideItemHeight.Clear();
		_overrideLineDirty.Clear();
	}

	public int dataCount
	{
		get
		{
			if (_datas == null)
			{
				return 0;
			}
			return _datas.Count;
		}
	}

	public void Clear()
	{
		// With an empty list, the next update finds no cell to fill and releases every visible
		// item.
		UpdateDatas(new object[0]);
	}

	public void LocateTo(int index)
	{
		// Only recorded here; UpdateImmediate scrolls to it after the content size is refreshed,
		// and a negative index is ignored.
		_forceLocateToIndex = index;
	}

	void OnEnable()
	{
		// Any scroll movement marks the visible window dirty so the next update recycles items.
		scrollRect.onValueChanged.AddListener(this.OnScrollValueUpdate);
	}

	void OnDisable()
	{
		scrollRect.onValueChanged.RemoveListener(this.OnScrollValueUpdate);
	}

	void OnScrollValueUpdate(Vector2 progress)
	{
		_visibleRectDirty = true;
	}

	public Vector2 progress
	{
		get
		{
			return scrollRect.normalizedPosition;
		}
	}

	/// <summary>
	/// Builds flow-space parameters: flow y starts at the edge where the first line sits and x
	/// starts at the edge where each line begins. paddingBottom holds the padding at the start of
	/// the flow and paddingTop the one at its end, and convertToContentSpace mirrors or swaps axes
	/// back relative to the item anchor corner. For TopToBottom with Normal, flow (300, 180)
	/// becomes (300, -180) below the top-left corner.
	/// </summary>
	LayoutParams JudgeLayoutParams()
	{
		_layoutParamsDirty = false;

		var cfg = new LayoutParams();
		Vector2 anchor = new Vector2(0, 0);
		Vector2 itemSize = _itemSize;
		Vector2 offset = Vector2.zero;
		float lineSize = 0;

		if (_flexDirection == FlexDirection.TopToBottom)
		{
			anchor.y = 1;
			offset.y = _paddingTop;
			if (_alignDirection == AlignDirection.Normal)
			{
				anchor.x = 0;
				offset.x = _paddingLeft;
				
				cfg.paddingLeft = _paddingLeft;
				cfg.paddingRight = _paddingRight;
				cfg.convertToContentSpace = (position) =>
				{
					position.y = -position.y;
					return position;
				};

			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				anchor.x = 1;
				offset.x = _paddingRight;

				cfg.paddingLeft = _paddingRight;
				cfg.paddingRight = _paddingLeft;
				cfg.convertToContentSpace = (position) =>
				{
					position.y = -position.y;
					position.x = -position.x;
					return position;
				};
			}
			cfg.paddingBottom = _paddingTop;
			cfg.paddingTop = _paddingBottom;
		}
		else if (_flexDirection == FlexDirection.BottomToTop)
		{
			anchor.y = 0;
			offset.y = _paddingBottom;
			if (_alignDirection == AlignDirection.Normal)
			{
				anchor.x = 0;
				offset.x = _paddingLeft;

				cfg.paddingLeft = _paddingLeft;
				cfg.paddingRight = _paddingRight;
				cfg.convertToContentSpace = (position) =>
				{
					return position;
				};

			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				anchor.x = 1;
				offset.x = _paddingRight;

				cfg.paddingLeft = _paddingRight;
				cfg.paddingRight = _paddingLeft;
				cfg.convertToContentSpace = (position) =>
				{
					position.x = -position.x;
					return position;
				};
			}
			cfg.paddingBottom = _paddingBottom;
			cfg.paddingTop = _paddingTop;
		}
		else if (_flexDirection == FlexDirection.LeftToRight)
		{
			anchor.x = 0;
			offset.y = _paddingLeft;
			if (_alignDirection == AlignDirection.Normal)
			{
				anchor.y = 0;
				offset.x = _paddingBottom;

				cfg.paddingLeft = _paddingBottom;
				cfg.paddingRight = _paddingTop;
				cfg.convertToContentSpace = (position) =>
				{
					return new Vector2(position.y, position.x);
				};

			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				anchor.y = 1;
				offset.x = _paddingTop;

				cfg.paddingLeft = _paddingTop;
				cfg.paddingRight = _paddingBottom;
				cfg.convertToContentSpace = (position) =>
				{
					return new Vector2(position.y,-position.x);
				};
			}
			cfg.paddingBottom = _paddingLeft;
			cfg.paddingTop = _paddingRight;
		}
		else if (_flexDirection == FlexDirection.RightToLeft)
		{
			anchor.x = 1;
			offset.y = _paddingRight;
			if (_alignDirection == AlignDirection.Normal)
			{
				anchor.y = 0;
				offset.x = _paddingBottom;

				cfg.paddingLeft = _paddingBottom;
				cfg.paddingRight = _paddingTop;
				cfg.convertToContentSpace = (position) =>
				{
					return new Vector2(-position.y, position.x);
				};

			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				anchor.y = 1;
				offset.x = _paddingTop;

				cfg.paddingLeft = _paddingTop;
				cfg.paddingRight = _paddingBottom;
				cfg.convertToContentSpace = (position) =>
				{
					return new Vector2(-position.y, -position.x);
				};
			}
			cfg.paddingBottom = _paddingRight;
			cfg.paddingTop = _paddingLeft;
		}

		// Horizontal flows swap size and interval so that x is always across a line; the line
		// length comes from the content's cross size, which is read again only when the layout
		// parameters are dirty.
		if (_flexDirection == FlexDirection.LeftToRight || _flexDirection == FlexDirection.RightToLeft)
		{
			itemSize = new Vector2(itemSize.y, itemSize.x);
			lineSize = contentNode.rect.height;
			cfg.interval = new Vector2(_interval.y, _interval.x);
		}
		else
		{
			itemSize = _itemSize;
			lineSize = contentNode.rect.width;
			cfg.interval = _interval;
		}

		cfg.itemAnchor = anchor;
		cfg.itemSize = itemSize;
		cfg.startPosition = offset + itemSize / 2;
		cfg.lineSize = lineSize;
		cfg.itemCountPerLine = Mathf.FloorToInt((lineSize - cfg.paddingLeft - cfg.paddingRight + cfg.interval.x) / (itemSize.x + cfg.interval.x));
		// A line narrower than one cell still holds one item, which also keeps the later divisions
		// by itemCountPerLine off zero.
		if(cfg.itemCountPerLine <= 0)
		{
			cfg.itemCountPerLine = 1;
		}

		_layoutParams = cfg;

		return cfg;

	}

	/// <summary>
	/// Works out the visible window in flow space: the viewport gives its size, and each negated
	/// margin is how far the content's starting edge has moved past the matching edge of its
	/// parent, which is the scroll distance. For TopToBottom, content whose top sits 300 above the
	/// parent's top gives marginTop -300, so the window starts at flow y 300.
	/// </summary>
	Rect DeterminVisibleRange()
	{
		var visibleRect = viewport.rect;
		var parent = (contentNode.parent as RectTransform);
		var parentRect = parent.rect;
		var anchorMin = contentNode.anchorMin;
		var anchorMax = contentNode.anchorMax;
		var offsetMin = contentNode.offsetMin;
		var offsetMax = contentNode.offsetMax;

		// Each margin is the gap between a content edge and the same parent edge, taken from
		// anchors times parent size plus offsets.
		var marginLeft = offsetMin.x + parentRect.width * anchorMin.x;
		var marginBottom = offsetMin.y + parentRect.height * anchorMin.y;
		var marginRight = parentRect.width - (offsetMax.x + parentRect.width * anchorMax.x);
		var marginTop = parentRect.height - (offsetMax.y + parentRect.height * anchorMax.y);

		visibleRect.position = Vector2.Scale(contentNode.anchoredPosition, new Vector2(-1, -1));

		if (_flexDirection == FlexDirection.LeftToRight)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				visibleRect = new Rect(-marginBottom, -marginLeft, visibleRect.height, visibleRect.width);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				visibleRect = new Rect(-marginTop, -marginLeft, visibleRect.height, visibleRect.width);
			}
		}
		else if (_flexDirection == FlexDirection.RightToLeft)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				visibleRect = new Rect(-marginBottom, -marginRight, visibleRect.height, visibleRect.width);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				visibleRect = new Rect(-marginTop, -marginRight, visibleRect.height, visibleRect.width);
			}
		}
		else if (_flexDirection == FlexDirection.TopToBottom)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				visibleRect = new Rect(-marginLeft, -marginTop, visibleRect.width, visibleRect.height);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				visibleRect = new Rect(-marginRight, -marginTop, visibleRect.width, visibleRect.height);
			}
		}
		else if (_flexDirection == FlexDirection.BottomToTop)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				visibleRect = new Rect(-marginLeft, -marginBottom, visibleRect.width, visibleRect.height);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				visibleRect = new Rect(-marginRight, -marginBottom, visibleRect.width, visibleRect.height);
			}
		}

		return visibleRect;
	}

	/// <summary>
	/// Puts the content pivot on the same corner as the item anchor, so growing sizeDelta extends
	/// the content away from the first item.
	/// </summary>
	void ConfigContentNode()
	{
		var pivot = new Vector2();
		if (_flexDirection == FlexDirection.BottomToTop)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				pivot = new Vector2(0, 0);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				pivot = new Vector2(1, 0);
			}

		}
		else if (_flexDirection == FlexDirection.TopToBottom)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				pivot = new Vector2(0, 1);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				pivot = new Vector2(1, 1);
			}

		}
		else if (_flexDirection == FlexDirection.LeftToRight)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				pivot = new Vector2(0, 0);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				pivot = new Vector2(0, 1);
			}
		}
		else if (_flexDirection == FlexDirection.RightToLeft)
		{
			if (_alignDirection == AlignDirection.Normal)
			{
				pivot = new Vector2(1, 0);
			}
			else if (_alignDirection == AlignDirection.Reverse)
			{
				pivot = new Vector2(1, 1);
			}
		}

		contentNode.pivot = pivot;
	}

	/// <summary>
	/// Returns a cell-unit Rect: x is the first column and width the column count, y is the first
	/// line and height the line count. Runs of lines without overrides are stepped over
	/// arithmetically, while override lines and the final line are visited one by one.
	/// </summary>
	Rect DeterminVisibleRangeIndex()
	{
		var visibleRect = DeterminVisibleRange();
		var itemSize = _layoutParams.itemSize;
		var interval = _layoutParams.interval;
		var paddingRight = _layoutParams.paddingRight;
		var paddingLeft = _layoutParams.paddingLeft;
		var paddingBottom = _layoutParams.paddingBottom;

		// Example: window x 0, padding 10, interval 20, width 100 gives floor(10/120) = 0; with
		// width 500 the remainder is 500 - 130 = 370, so ceil(370/120) + 1 = 5, capped to 4 - 0 =
		// 4 columns.
		int xMin = Mathf.FloorToInt((visibleRect.position.x - paddingLeft + interval.x) / (itemSize.x + interval.x));
		if (xMin < 0)
		{
			xMin = 0;
		}

		var remainingWidth = visibleRect.width - (paddingLeft + (xMin + 1) * (itemSize.x + interval.x) - visibleRect.position.x);
		var xCount = Mathf.CeilToInt(remainingWidth / (itemSize.x + interval.x)) + 1;
		xCount = Mathf.Min(_layoutParams.itemCountPerLine - xMin, xCount);

		int lineCount = Mathf.CeilToInt(_datas.Count * 1.0f / _layoutParams.itemCountPerLine);
		var sortedLines = _tempList;
		sortedLines.Clear();
		sortedLines.AddRange(_overrideLineHeight.Keys);
		// The last line is always visited so the scan covers the whole content.
		if (sortedLines.Count == 0 || sortedLines[sortedLines.Count - 1] < lineCount - 1)
		{
			sortedLines.Add(lineCount - 1);
		}

		var currentPosition = paddingBottom;
		var lastLine = -1;

		var lastPosition = currentPosition;

		int yMin = -1;
		int yMax = -1;
		bool yMinFind = false;
		bool yMaxFind = false;
		foreach (var line in sortedLines)
		{
			// Skips the run of default lines between the previous visited line and this one; each
			// takes item height plus interval.
			currentPosition += (line - 1 - lastLine) * (itemSize.y + interval.y);
			if (!yMinFind)
			{
				if (currentPosition > visibleRect.position.y)
				{
					yMinFind = true;
					// The window start falls inside that run; if it lands in the gap after a cell,
					// the next line is the first visible one. Example: padding 10, height 100,
					// interval 20, window y 250 gives floor(240/120) = 2, and 340 < 240 is false,
					// so yMin = 2.
					int lineInRun = Mathf.FloorToInt((visibleRect.position.y - lastPosition) / (itemSize.y + interval.y));
					if ((lineInRun * (itemSize.y + interval.y)) + itemSize.y < visibleRect.position.y - lastPosition)
					{
						lineInRun++;
					}
					yMin = lastLine + 1 + lineInRun;
				}
			}

			if (!yMaxFind && currentPosition >= visibleRect.yMax)
			{
				yMaxFind = true;
				yMax = lastLine + 1 + Mathf.FloorToInt((visibleRect.yMax - lastPosition) / (itemSize.y + interval.y));
				break;
			}

			// The visited line's own height may be an override, so the window start is checked
			// after it and again after its trailing interval.
			currentPosition += GetLineHeight(line);
			if (!yMinFind)
			{
				if (currentPosition > visibleRect.position.y)
				{
					yMinFind = true;
					yMin = line;
				}
			}
			currentPosition += interval.y;
			if (!yMinFind)
			{
				if (currentPosition > visibleRect.position.y)
				{
					yMinFind = true;
					yMin = line + 1;
				}
			}

			if (!yMaxFind && currentPosition >= visibleRect.yMax)
			{
				yMaxFind = true;
				yMax = line;
				break;
			}
			lastLine = line;
			lastPosition = currentPosition;
		}

		// A bound that the scan never reaches falls back to the first or the last line.
		if (yMin < 0)
		{
			yMin = 0;
		}
		if (yMax < 0)
		{
			yMax = lineCount - 1;
		}

		return new Rect(xMin, yMin, xCount, yMax + 1 - yMin);

	}

	/// <summary>
	/// Only the extent along the scroll axis is kept (y for vertical flows, x for horizontal ones);
	/// the cross extent is ignored. It reads the cached itemCountPerLine, so it relies on layout
	/// parameters that have already been computed, and any later data change discards it.
	/// </summary>
	public void OverrideItemSize(int index, Vector2 size)
	{
		var cfg = _layoutParams;
		var itemSize = cfg.itemSize;
		var line = Mathf.FloorToInt(index / cfg.itemCountPerLine);
		var height = 0.0f;
		if (_flexDirection == FlexDirection.TopToBottom || _flexDirection == FlexDirection.BottomToTop)
		{
			height = size.y;
		}
		else
		{
			height = size.x;
		}

		float oldHeight;
		if (_overrideItemHeight.TryGetValue(index, out oldHeight))
		{
			// Setting the same height again changes nothing, so no layout work is queued.
			if (oldHeight == height)
			{
				return;
			}
			_overrideItemHeight[index] = height;
		}
		else
		{
			_overrideItemHeight.Add(index, height);
		}

		_overrideLineDirty.Add(line);
		_contentSizeDirty = true;
		_visibleRectDirty = true;
		_allItemPositionDirty = true;
	}

	void RecalculateLineHeightIfDirty(int lineIndex)
	{
		if (_overrideLineDirty.Contains(lineIndex))
		{
			_overrideLineDirty.Remove(lineIndex);

			var startItemIndex = _layoutParams.itemCountPerLine * lineIndex;
			var endItemIndex = startItemIndex + _layoutParams.itemCountPerLine - 1;
			float maxLineHeight = 0.0f;
			for (var itemIndex = startItemIndex; itemIndex <= endItemIndex; ++itemIndex)
			{
				float itemHeight;
				if (_overrideItemHeight.TryGetValue(itemIndex, out itemHeight))
				{
					maxLineHeight = Mathf.Max(maxLineHeight, itemHeight);
				}
			}
			if (_overrideLineHeight.ContainsKey(lineIndex))
			{
				if (maxLineHeight > 0)
				{
					_overrideLineHeight[lineIndex] = maxLineHeight;
				}
				else
				{
					_overrideLineHeight.Remove(lineIndex);
				}
			}
			else if (maxLineHeight > 0)
			{
				_overrideLineHeight.Add(lineIndex, maxLineHeight);
			}
		}
	}

	void RecalculateLineHeightIfDirty()
	{
		if (_overrideLineDirty.Count > 0)
		{
			// The dirty set is copied first because each per-line call removes its line from that
			// set.
			var dirties = _overrideLineDirty.ToList();
			foreach (var line in dirties)
			{
				RecalculateLineHeightIfDirty(line);
			}
		}
	}

	/// <summary>
	/// Recomputes the line lazily, so each reader sees fresh heights without a separate pass.
	/// </summary>
	float GetLineHeight(int lineIndex)
	{
		RecalculateLineHeightIfDirty(lineIndex);
		if (_overrideLineHeight.ContainsKey(lineIndex))
		{
			return _overrideLineHeight[lineIndex];
		}

		return _layoutParams.itemSize.y;
	}

	Vector2 CalculateItemPosition(int index)
	{
		var cfg = _layoutParams;
		var itemSize = cfg.itemSize;

		var line = Mathf.FloorToInt(index / cfg.itemCountPerLine);
		var xIndex = index % cfg.itemCountPerLine;

		var xBeginPosition = cfg.paddingLeft + xIndex * (itemSize.x + cfg.interval.x) + itemSize.x / 2;

		float yBeginPosition = cfg.paddingBottom;
		for (var i = 0; i < line; ++i)
		{
			yBeginPosition += GetLineHeight(i);
			yBeginPosition += cfg.interval.y;
		}
		yBeginPosition += GetLineHeight(line) / 2;

		var position = new Vector2(xBeginPosition, yBeginPosition);
		position = cfg.convertToContentSpace(position);

		return position;
	}

	/// <summary>
	/// Sums the default runs and override lines, then adds paddings and one interval between each
	/// pair of lines; 10 default lines of 100 with interval 20 and paddings 10 give 1000 + 20 + 180
	/// = 1200. The cross size keeps its current sizeDelta value.
	/// </summary>
	Vector2 CalculateContentSize()
	{
		var keys = _overrideLineHeight.Keys;
		var cfg = _layoutParams;
		var itemSize = cfg.itemSize;

		var lines = Mathf.CeilToInt(_datas.Count * 1.0f / cfg.itemCountPerLine);

		float contentLineHeight = 0.0f;
		int lastLine = -1;
		foreach (var line in keys)
		{
			contentLineHeight += (line - 1 - lastLine) * itemSize.y;
			contentLineHeight += GetLineHeight(line);
			lastLine = line;
		}
		if (lastLine < lines - 1)
		{
			contentLineHeight += (lines - 1 - lastLine) * itemSize.y;
		}
		contentLineHeight += cfg.paddingTop + cfg.paddingBottom + (lines - 1) * cfg.interval.y;

		var size = contentNode.sizeDelta;

		if (_flexDirection == FlexDirection.LeftToRight || _flexDirection == FlexDirection.RightToLeft)
		{
			size.x = contentLineHeight;
		}
		else
		{
			size.y = contentLineHeight;
		}
		
		return size;
	}

	float CalculateContentProgress(int index)
	{
		var keys = _overrideLineHeight.Keys;

		var cfg = _layoutParams;
		var itemSize = cfg.itemSize;

		var indexToLine = Mathf.FloorToInt(index * 1.0f / cfg.itemCountPerLine);

		float contentLineHeight = 0.0f;
		int lastLine = -1;
		foreach (var line in keys)
		{
			if (line >= indexToLine)
			{
				break;
			}

			contentLineHeight += (line - 1 - lastLine) * itemSize.y;
			contentLineHeight += GetLineHeight(line);
			lastLine = line;
		}
		if (lastLine < indexToLine - 1)
		{
			contentLineHeight += (indexToLine - 1 - lastLine) * itemSize.y;
		}

		contentLineHeight += cfg.paddingBottom + indexToLine * cfg.interval.y;

		return contentLineHeight;

	}

	void ReleaseItem(GameObject go)
	{
		if (_onRelease != null)
		{
			_onRelease(go);
		}
		else
		{
			// Without a release callback, items are destroyed rather than pooled.
			UnityEngine.Object.Destroy(go);
		}

		// Dropping the mapping keeps _itemToData limited to live items.
		_itemToData.Remove(go);
	}

	GameObject RequestItem(object data, int index)
	{
		GameObject go = null;
		go = _onRequest(data, index);
		
		// Passing false keeps the local values, so the anchors and position set next apply
		// directly in content space.
		go.transform.SetParent(contentNode, false);

		go.SetActive(true);

		var tran = go.transform as RectTransform;
		ConfigItem(tran);
		
		// Queued so its position is set later in the same recalculation.
		_positionDirtyItems.Add(index);

		return go;
	}

	void ConfigItem (RectTransform itemTrans)
	{
		// Anchoring both corners to the start corner with a centered pivot makes anchoredPosition
		// the cell center measured from that corner.
		itemTrans.anchorMin = _layoutParams.itemAnchor;
		itemTrans.anchorMax = _layoutParams.itemAnchor;
		itemTrans.pivot = new Vector2(0.5f, 0.5f);
	}

	void RefreshItem(int index, object data, GameObject item)
	{
		if (_itemToData.ContainsKey(item))
		{
			_itemToData[item] = data;
		}
		else
		{
			_itemToData.Add(item, data);
		}
		_onRefresh(data, index, item);
	}

	public object GetDataByItem (GameObject item)
	{
		if (_itemToData.ContainsKey(item))
		{
			return _itemToData[item];
		}
		return null;
	}

	/// <summary>
	/// Rebuilds the visible set in four steps: keep or reject the items already shown for each cell
	/// in range, release whatever was not kept, request items for empty cells, then position them
	/// and swap the buffers.
	/// </summary>
	void RecalculateVisibleItems()
	{
		_visibleRectDirty = false;
		bool isDataDirty = _dataDirty;
		_dataDirty = false;

		var visibleRect = DeterminVisibleRangeIndex();
		var cfg = _layoutParams;
		var itemCountPerLine = cfg.itemCountPerLine;
		
		//find usable rect item
		_visibleItemsSwap.Clear();
		for (int y = (int)visibleRect.yMin; y < (int)visibleRect.yMax; ++y)
		{
			for (int x = (int)visibleRect.xMin; x < (int)visibleRect.xMax; ++x)
			{
				int index = y * itemCountPerLine + x;
				// Cells past the end of the data, such as the tail of a partial last line, are
				// skipped.
				if (index < 0 || index > _datas.Count - 1)
				{
					continue;
				}
				GameObject startItem = null;
				_visibleItems.TryGetValue(index, out startItem);

				if (startItem != null)
				{
					var newData = _datas[index];
					var oldData = GetDataByItem(startItem);
					if (_onDetermineRelease != null && _onDetermineRelease(newData, oldData, index))
					{
						startItem = null;
					}

					// A kept item is taken out of _visibleItems so the release loop below skips
					// it; a rejected item stays there and is released.
					if (startItem != null)
					{
						_visibleItems.Remove(index);
					}
				}

				_visibleItemsSwap.Add(index, startItem);
			}
		}

		//recycle invisible item
		foreach (var kvp in _visibleItems)
		{
			ReleaseItem(kvp.Value);
		}

		_visibleItems.Clear();

		//put item to item
		foreach (var kvp in _visibleItemsSwap)
		{
			int index = kvp.Key;
			object data = _datas[index];
			var item = kvp.Value;
			if (item == null)
			{
				item = RequestItem(data, index);
				RefreshItem(index, data, item);
				_visibleItems.Add(kvp.Key, item);
			}
			else
			{
				// Kept items are rebound only when the data changed, so plain scrolling does not
				// call _onRefresh for them.
				if (isDataDirty)
				{
					RefreshItem(index, data, item);
				}
				_positionDirtyItems.Add(index);
			}
			
			if(_allItemPositionDirty)
			{
				(item.transform as RectTransform).anchoredPosition = CalculateItemPosition(index);
			}
		}


		//save item to swap
		foreach (var kvp in _visibleItems)
		{
			// New items were gathered in the emptied _visibleItems and are merged into the swap
			// map here.
			_visibleItemsSwap[kvp.Key] = kvp.Value;
		}
		_visibleItems.Clear();

		// Every index in the new set was added to _positionDirtyItems by now, either on request or
		// when kept.
		if (!_allItemPositionDirty)
		{
			//reset position
			foreach (int index in _positionDirtyItems)
			{
				(_visibleItemsSwap[index].transform as RectTransform).anchoredPosition = CalculateItemPosition(index);
			}
		}
		
		_positionDirtyItems.Clear();
		_visibleItems.Clear();

		// Exchanging the maps reuses both dictionaries instead of allocating new ones.
		var tmp = _visibleItems;
		_visibleItems = _visibleItemsSwap;
		_visibleItemsSwap = tmp;
		_allItemPositionDirty = false;
	}

	void OnValidate()
	{
		// Inspector edits can change any layout input, so everything except the item data is
		// recomputed.
		_visibleRectDirty = true;
		_contentSizeDirty = true;
		_layoutParamsDirty = true;
		_allItemPositionDirty = true;
	}

	static float ClampProgress(float progress)
	{
		if (progress < 0)
		{
			return 0;
		}
		if (progress > 1)
		{
			return 1;
		}
		return progress;
	}

	/// <summary>
	/// Can be called directly to apply pending changes in the same frame, for example before
	/// GetItemByIndex. The order matters: line heights need itemCountPerLine, the jump reads the
	/// new content size, and the visible set is recalculated last.
	/// </summary>
	public void UpdateImmediate()
	{
		if (_datas == null)
		{
			return;
		}
		if (_layoutParamsDirty)
		{
			JudgeLayoutParams();
			ConfigContentNode();
        }
		
		RecalculateLineHeightIfDirty();
		if (_contentSizeDirty)
		{
			_contentSizeDirty = false;
			contentNode.sizeDelta = CalculateContentSize();
		}
		if (_forceLocateToIndex >= 0)
		{
            float progress = CalculateContentProgress(_forceLocateToIndex);
			var visibleRect = viewport.rect;
			if (_flexDirection == FlexDirection.BottomToTop)
			{
				// Turns the distance into a fraction of the scrollable length, content size minus
				// viewport; TopToBottom and RightToLeft invert it because their first line sits at
				// normalized 1. Example: content 1200, viewport 400, distance 130 for TopToBottom
				// gives 1 - 130/800 = 0.8375. The clamp covers items near the end that a full
				// scroll cannot bring to the start.
				scrollRect.verticalNormalizedPosition = ClampProgress(progress / (contentNode.sizeDelta.y - visibleRect.height));
			}
			else if (_flexDirection == FlexDirection.TopToBottom)
			{
				scrollRect.verticalNormalizedPosition = ClampProgress(1 - progress / (contentNode.sizeDelta.y - visibleRect.height));
			}
			else if (_flexDirection == FlexDirection.LeftToRight)
			{
				scrollRect.horizontalNormalizedPosition = ClampProgress(progress / (contentNode.sizeDelta.x - visibleRect.width));
			}
			else if (_flexDirection == FlexDirection.RightToLeft)
			{
				scrollRect.horizontalNormalizedPosition = ClampProgress(1 - progress / (contentNode.sizeDelta.x - visibleRect.width));
			}

            _forceLocateToIndex = -1;
		}

	
		if (_visibleRectDirty)
		{
			RecalculateVisibleItems();
		}
	}

	void LateUpdate()
	{
		// Runs after the Update calls of that frame, so data pushed during Update appears before
		// rendering.
		UpdateImmediate();
	}

	void LayoutForEditor()
	{
		if (_layoutParamsDirty)
		{
			JudgeLayoutParams();
			ConfigContentNode();
		}
		if (contentNode == null)
		{
			return;
		}
		for (int i = 0; i < contentNode.childCount; ++i)
		{
			var tran = contentNode.GetChild(i) as RectTransform;
			ConfigItem(tran);
			tran.anchoredPosition = CalculateItemPosition(i);
		}
	}

	void OnDestroy()
	{
		// Visible items go back through the release callback, so a caller-owned pool gets them
		// back before the callbacks are dropped.
		foreach (var kvp in _visibleItems)
		{
			ReleaseItem(kvp.Value);
		}

		_onRefresh = null;
		_onRelease = null;
		_onRequest = null;
		_onDetermineRelease = null;
	}

	/// <summary>
	/// Null values keep the serialized settings. datas is copied by Setup, and onRequest and
	/// onRefresh are called without null checks, while onRelease and onDetermineRelease are
	/// optional.
	/// </summary>
	public class FastTableConfig
	{
		public Vector2? itemSize;
		public float? paddingLeft;
		public float? paddingRight;
		public float? paddingTop;
		public float? paddingBottom;
		public Func<object, int, GameObject> onRequest;
		public Action<GameObject> onRelease;
		public Action<object, int, GameObject> onRefresh;
		public Func<object, object, int, bool> onDetermineRelease;
		public object[] datas;
	}

	public enum FlexDirection
	{
		TopToBottom,
		BottomToTop,
		LeftToRight,
		RightToLeft,
	}

	public enum AlignDirection
	{
		Normal,
		Reverse,
	}

	/// <summary>
	/// All sizes and paddings here are in flow space: paddingBottom is the start of the flow,
	/// paddingTop its end, and paddingLeft the start of each line.
	/// </summary>
	public struct LayoutParams
	{
		public Vector2 itemAnchor;
		public Vector2 itemSize;
		public Vector2 startPosition;
		public float lineSize;
		public Func<Vector2, Vector2> convertToContentSpace;

		public Vector2 interval;
		public int itemCountPerLine;

		public float paddingTop;
		public float paddingLeft;
		public float paddingRight;
		public float paddingBottom;
	}
}
