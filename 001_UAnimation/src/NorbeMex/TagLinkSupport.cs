/*
 * Makes Link tags in the CustomTagText respond to the pointer. The Link formatter emits nothing,
 * so only the tag's content is shown. After layout, each link's character range in the formatted
 * text is recorded, and the list is cleared when the next layout begins. Pointer down, up and
 * click find the link under the pointer by testing character rectangles from the Text's
 * cachedTextGenerator. They then invoke onDown, onUp or onClick with the character hit and its
 * link. A click is reported only on the link that was pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorbeMex
{
	[RequireComponent(typeof(CustomTagText))][DisallowMultipleComponent]
	public class TagLinkSupport : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		HyperLinkInfo _pressedLink;

		public class HyperLinkInfo
		{
			public int startIndex;
			public int endIndex;
			public string url;
		}

		List<HyperLinkInfo> _linkTags = new List<HyperLinkInfo>();

		public class HyperTouchEvent : UnityEngine.Events.UnityEvent<HyperClickEventData>
		{
		}
	
		public HyperTouchEvent onDown = new HyperTouchEvent();    
		public HyperTouchEvent onUp = new HyperTouchEvent();    
		public HyperTouchEvent onClick = new HyperTouchEvent();    
		void Awake()
		{
			var textComp = GetComponent<CustomTagText>();
			textComp.onLayoutBegin += OnGenerateBegin;
			textComp.AddTagFormatter("Link", OnTagFormat);
			textComp.RegOnTagLayout("Link", OnTagLayout);
		}

		string OnTagFormat(TagGenerator.TagInfo tagInfo)
		{
			return string.Empty;
		}

		void OnTagLayout(TagGenerator.TagInfo tagInfo, Vector2 position)
		{
			var link = tagInfo.tagValue;
			var item = new HyperLinkInfo();
			item.url = link;
			item.startIndex = tagInfo.formatedPositionIndex;
			// The range starts at formatedPositionIndex and spans the formatted content;
			// TryTouchHyperlink tests both ends inclusively.
			item.endIndex = tagInfo.formatedPositionIndex + tagInfo.formatedContent.Length;
			_linkTags.Add (item);
		}

		void OnDestroy()
		{
			var textComp = GetComponent<CustomTagText>();
			textComp.onLayoutBegin -= OnGenerateBegin;
			onDown = null;
			onUp = null;
			onClick = null;
		}

		void OnGenerateBegin()
		{
			_linkTags.Clear ();
		}

		/// <summary>
		/// Hides MonoBehaviour.transform with a RectTransform-typed version; the 'as' cast yields
		/// null on a plain Transform.
		/// </summary>
		public RectTransform transform{
			get{
				return base.transform as RectTransform;
			}
		}
		/// <summary>
		/// Returns the line holding charIdx: the one with the largest start index that is not past it.
		/// </summary>
		UILineInfo? GetLineInfo(int charIdx, IList<UILineInfo> lines)
		{
			// Example: lines starting at 0, 12 and 25 with charIdx 15 give the line starting at
			// 12. The result is null when charIdx is before every line.
			UILineInfo? result = default(UILineInfo?);
			for(int i = 0; i < lines.Count; i++)
			{
				if (charIdx >= lines[i].startCharIdx) {
					if (!result.HasValue) {
						result = lines [i];
					} else
					if (lines [i].startCharIdx > result.Value.startCharIdx) {
						result = lines [i];
					}
				}
			}
			return result;
		}

		bool TryTouchHyperlink(PointerEventData evt, out HyperLinkInfo linkInfo, out int charIndex)
		{
			var rectTransform = this.transform;
			linkInfo = null;
			charIndex = 0;

			Vector2 localPoint;        
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, evt.position, evt.pressEventCamera, out localPoint);        
			var text = GetComponent<Text>();
			var characters = text.cachedTextGenerator.characters;
			var lines = text.cachedTextGenerator.lines;
			var scale = transform.lossyScale;
			var reactExtents = text.cachedTextGenerator.rectExtents;

			// Ratios between the rect's size and the generator's extents map generator coordinates
			// into the rect's local space.
			float scalex = rectTransform.rect.width / reactExtents.width;
			float scaley = rectTransform.rect.height / reactExtents.height;

			foreach (var tag in _linkTags) {
				for (int i = tag.startIndex; i <= tag.endIndex; i++) {
					var cpos = characters [i].cursorPos;
					cpos.x *= scalex;
					cpos.y *= scaley;
					float width = characters[i].charWidth * scalex;

					float height = GetLineInfo (i, lines).Value.height * scaley;
					// The rect spans one line height below cursorPos, and the first character that
					// contains the point wins.
					var rect = new Rect (new Vector2 (cpos.x, cpos.y - height),new Vector2 (width, height));
					if (rect.Contains (localPoint)) {
						linkInfo = tag;
						charIndex = i;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Event payload: the character of Text.text at the hit index and the link it belongs to.
		/// </summary>
		public class HyperClickEventData
		{
			char _c;
			HyperLinkInfo _linkInfo;
			public HyperClickEventData(char c, HyperLinkInfo link)
			{
				_c = c;
				_linkInfo = link;
			}

			public char charValue{
				get{
					return _c;
				}
			}

			public HyperLinkInfo linkInfo{
				get{
					return _linkInfo;
				}
			}
		}

	    public void OnPointerDown(PointerEventData evt)
	    {
			HyperLinkInfo link = null;
			int charIndex;
			if (TryTouchHyperlink (evt, out link, out charIndex)) {
				_pressedLink = link;
				if (onDown != null) {
					onDown.Invoke (new HyperClickEventData (GetComponent<Text> ().text [charIndex], link));
				}
			}
	    }

		public void OnPointerUp(PointerEventData evt)
	    {
			HyperLinkInfo link = null;
			int charIndex;
			if (TryTouchHyperlink (evt, out link, out charIndex)) {
				if (onUp != null) {
					onUp.Invoke (new HyperClickEventData (GetComponent<Text> ().text [charIndex], link));
				}
			}
	    }

	    public void OnPointerClick(PointerEventData evt)
	    {
			HyperLinkInfo link = null;
			int charIndex;
			if (TryTouchHyperlink (evt, out link, out charIndex)) {
				// Links are compared by reference, so a click counts only on the link stored by
				// OnPointerDown, which is then cleared.
				if (_pressedLink == link) {
					if (onClick != null) {
						onClick.Invoke (new HyperClickEventData (GetComponent<Text> ().text [charIndex], link));
					}
					_pressedLink = null;
				}
			}
	    }

	}
}
