/*
 * Shows sprites for Image tags in the CustomTagText on the same object. Awake registers a
 * formatter that swaps each Image tag for a rich-text quad that reserves space. It also registers
 * a layout callback that creates a child Image at the tag's laid-out position and records it by
 * tag. Created images are destroyed when the next layout begins and when this component is
 * destroyed. Sprites come from spritePicker or, if that is null, the static globalDefaultLoader
 * shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
namespace NorbeMex
{
	/// <summary>
	/// Tag image support.
	/// Places sprites for Image tags of the CustomTagText on the same object.
	/// </summary>
	[RequireComponent(typeof(CustomTagText))]
	public class TagImageSupport : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets the sprite picker; if null, the global default loader is used.
		/// </summary>
		/// <value>The sprite picker.</value>
		public Func<string, Sprite> spritePicker;

		/// <summary>
		/// Resources.Load&lt;Sprite&gt;, so paths are looked up under Resources folders.
		/// </summary>
		public static Func<string, Sprite> globalDefaultLoader = Resources.Load<Sprite>;

		public Func<string, Sprite> actualSpritePicker{
			get{
				if (spritePicker == null) {
					return globalDefaultLoader;
				}
				return spritePicker;
			}
		}

		void Awake()
		{
			var textComp = GetComponent<CustomTagText> ();
			textComp.onLayoutBegin += OnGenerateBegin;
			textComp.AddTagFormatter ("Image", OnTagFormat);
			textComp.RegOnTagLayout ("Image", OnTagLayout);
		}

		const string KeyOffsetX = "offsetx";
		const string KeyOffsetY = "offsety";

		/// <summary>
		/// Shared by every instance and created on first use; it is used only to measure line
		/// height.
		/// </summary>
		static TextGenerator _textGenerator = null;


		const string StrPercent = "%";
		static TextGenerator textGenerator{
			get{
				if (_textGenerator == null) {
					_textGenerator = new TextGenerator ();
				}
				return _textGenerator;
			}
		}


		string OnTagFormat(TagGenerator.TagInfo tagInfo)
		{
			var textComp = GetComponent<Text> ();
			float iheight = tagInfo.height;
			float iwidth = tagInfo.width;

			// Measured against 1000×1000 extents, so the component's own rect does not limit the
			// result.
			var settings = textComp.GetGenerationSettings (new Vector2(1000,1000));

			// With no height given, one line of text is used: the preferred height of "l" divided
			// by pixelsPerUnit.
			if (iheight == 0) {
				iheight = textGenerator.GetPreferredHeight ("l", settings) / textComp.pixelsPerUnit;
			}

			if (iwidth == 0) {
				
				var imgPath = tagInfo.tagValue;
				if (!string.IsNullOrEmpty (imgPath)) {
					
					var sprite = actualSpritePicker(imgPath);
					if (sprite != null) {
						// Width follows the sprite's aspect ratio: a 64×32 sprite at height 20
						// gives 40. Without a sprite the quad is square.
						iwidth = sprite.bounds.size.x * iheight / sprite.bounds.size.y;
					}
				}
				if (iwidth == 0) {
					iwidth = iheight;
				}
			}
			// Setting the height to 1 keeps the division below defined when the measured line
			// height was 0.
			if (iheight == 0) {
				iheight = 1;
			}
			var aspectRatio = iwidth / iheight;
			tagInfo.quad = true;

			return string.Format("<quad size={0} width={1}/>", iheight, aspectRatio);
		}

		/// <summary>
		/// Places the image of a tag at its laid-out position.
		/// </summary>
		/// <param name="tagInfo">Tag info.</param>
		/// <param name="position">Position.</param>
		void OnTagLayout(TagGenerator.TagInfo tagInfo, Vector2 position)
		{
			var imgSrc = tagInfo.tagValue;
			if (string.IsNullOrEmpty (imgSrc)) {
				Debug.LogError ("source needed for <image>");
				return;
			}

			var sprite = actualSpritePicker(imgSrc);
			if (sprite == null) {
				return;
			}

			float width = tagInfo.width;
			float height = tagInfo.height;

			var textComp = GetComponent<Text> ();

			var settings = textComp.GetGenerationSettings (new Vector2(1000,1000));

			if (height == 0) {
				// Uses the font size that best fit actually chose, with best fit turned off, so
				// the image height matches the drawn line.
				settings.fontSize = textComp.cachedTextGenerator.fontSizeUsedForBestFit;
				settings.resizeTextForBestFit = false;
				height = textGenerator.GetPreferredHeight ("l", settings) / textComp.pixelsPerUnit;
			}

			if (width == 0) {
				width = height * sprite.bounds.size.x / sprite.bounds.size.y;
			}

			var offsetxStr = tagInfo.GetValue(KeyOffsetX);
			var offsetyStr = tagInfo.GetValue(KeyOffsetY);
			float offsetx = 0;
			float offsety = 0;
			// An offset is whole pixels, or a percentage of the image size when it ends in '%':
			// offsetx=50% with width 40 gives 20. A value int.Parse rejects is logged, and the
			// offset stays 0.
			if (offsetxStr != null)
			{
				try {
					if (offsetxStr.EndsWith(StrPercent))
					{
						offsetx = int.Parse(offsetxStr.Substring(0, offsetxStr.Length - 1)) * width / 100;
					}
					else {
						offsetx = int.Parse (offsetxStr);
					}
				} catch(Exception e) {
					Debug.LogException (e);
				}
			}
			if (offsetyStr != null) {
				try {
					if (offsetyStr.EndsWith(StrPercent))
					{
						offsety = int.Parse(offsetyStr.Substring(0, offsetyStr.Length - 1)) * height / 100;
					}
					else {
						offsety = int.Parse (offsetyStr);
					}
				} catch(Exception e) {
					Debug.LogException (e);
				}
			}


			var img = new GameObject ("Image").AddComponent<Image>();

			img.transform.SetParent (transform, false);
			// Pivot (0,0) puts the image's bottom-left corner at the laid-out position plus the
			// offset.
			img.rectTransform.pivot = new Vector2 (0, 0);

			img.rectTransform.sizeDelta = new Vector2 (width, height);
			img.transform.localScale = Vector3.one;

			img.transform.localPosition = (position + new Vector2 (offsetx, offsety));
			img.sprite = sprite;
			// Not a raycast target, so pointer events reach the text underneath.
			img.raycastTarget = false;
			_imageList.Add (tagInfo, img);
		}

		/// <summary>
		/// Images created in the current layout, keyed by their tag; emptied by DestroyAllImages.
		/// </summary>
		Dictionary<TagGenerator.TagInfo, Image> _imageList = new Dictionary<TagGenerator.TagInfo, Image>();


		void DestroyAllImages()
		{
			foreach (var img in _imageList.Values) {
				GameObject.Destroy (img.gameObject);
			}
			_imageList.Clear ();
		}

		void OnDestroy()
		{
			var textComp = GetComponent<CustomTagText> ();
			textComp.onLayoutBegin -= OnGenerateBegin;
			DestroyAllImages ();
			spritePicker = null;
		}

		void OnGenerateBegin()
		{
			DestroyAllImages ();
		}

	}
}
