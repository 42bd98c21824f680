/*
 * Turns tagged text into display text by asking registered callbacks what to emit for each tag.
 * Format parses the text with a new TagGenerator and removes every tag whose name has no
 * formatter, but keeps that tag's children. FormatByTags then rebuilds the string: it copies the
 * plain text and replaces each tag's whole span with its formatters' output followed by its
 * recursively formatted content. Along the way it writes formatedPositionIndex and formatedContent
 * onto each TagInfo.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace NorbeMex
{
	using TagInfo = TagGenerator.TagInfo;
	public class CustomTextFormatter
	{
		public delegate string TagFormatter(TagInfo tagInfo);
		/// <summary>
		/// Maps a tag name to its formatters. All formatters for a name run in the order they were
		/// added, and their outputs are joined.
		/// </summary>
		Dictionary<string, List<TagFormatter> > _formatters = new Dictionary<string, List<TagFormatter>>();

		public CustomTextFormatter(){
			
		}

		public void AddTagFormatter(string tagName, TagFormatter formatter)
		{
			if (!_formatters.ContainsKey(tagName)) {
				_formatters.Add (tagName, new List<TagFormatter>());
			}
			_formatters [tagName].Add (formatter);
		}

		void FilteUnusedTags(List<TagInfo> tags)
		{
			// An unregistered tag is replaced in place by its children, shifted to be relative to
			// the same content as the removed tag. Children are inserted in reverse so they keep
			// their order, and i is not advanced so they are checked next. Example: a removed tag
			// at 4 with contentOffset 3 moves its child at 2 to 9.
			for (int i = 0; i < tags.Count;) {
				var tag = tags [i];
				if (_formatters.ContainsKey (tag.tagName)) {
					FilteUnusedTags (tag.subTags);
					i++;
				} else {
					tags.RemoveAt (i);
					for (int j = tag.subTags.Count - 1; j >= 0; j--) {
						TagInfo child = tag.subTags [j];
						child.localStartCharIndex += tag.localStartCharIndex + tag.contentOffset;
						tag.RemoveChild (child);
						tags.Insert (i, child);
					}
				}
			}
		}

		/// <summary>
		/// outTags receives only the top-level tags left after filtering; nested tags stay in their
		/// parents' subTags.
		/// </summary>
		public string Format(string text, List<TagInfo> outTags = null)
		{
			TagGenerator generator = new TagGenerator ();
			var tags = generator.FetchTagsV2 (text);
			FilteUnusedTags (tags);
			if (outTags != null) {
				outTags.AddRange (tags);
			}
			if (tags.Count > 0) {
				return FormatByTags (text, tags);
			} else {
				return text;
			}
		}

		/// <summary>
		/// Example: width 40 and height 20 give "&lt;quad size=20 width=2/&gt;". A height that is
		/// not positive gives an empty string, and a ratio that is not positive becomes 1.
		/// </summary>
		public static string QuadGenerater(TagInfo tag)
		{
			if (tag.height > 0)
			{
				float aspectRatio = tag.width / tag.height;
				if (aspectRatio <= 0) {
					aspectRatio = 1;
				}
				return string.Format("<quad size={0} width={1}/>", tag.height, aspectRatio);
			}
			return string.Empty;
		}


		/// <summary>
		/// Tags must be in ascending, non-overlapping order with positions relative to rawText, or
		/// Substring throws. Example: "ab&lt;b&gt;hi&lt;/b&gt;c" with a formatter for b that
		/// returns "" gives "abhic", with b at index 2 and formatedContent "hi". A nested tag's
		/// position is relative to its parent's formatted content.
		/// </summary>
		string FormatByTags(string rawText, List<TagInfo> tags)
		{
			if (tags == null || tags.Count == 0) {
				return rawText;
			}
			var result = new StringBuilder ();
			int cursor = 0;

			for (int i = 0; i < tags.Count; i++) {
				var tag = tags [i];

				var normal = rawText.Substring (cursor, tag.localStartCharIndex - cursor);
				result.Append (normal);

				cursor = tag.localStartCharIndex + tag.length;
				tag.formatedPositionIndex = result.Length;

				var par = new StringBuilder ();

				if (_formatters.ContainsKey (tag.tagName)) {
					var foramter = _formatters [tag.tagName];
					for (int j = 0; j < foramter.Count; j++) {
						var formated = foramter [j].Invoke (tag);
						par.Append (formated);
						result.Append (formated);
					}
				}


				if (!string.IsNullOrEmpty (tag.content)) {
					var formated = FormatByTags (tag.content, tag.subTags);
					par.Append (formated);
					result.Append (formated);
				}

				tag.formatedContent = par.ToString ();

			}
			if (cursor < rawText.Length) {
				var last = rawText.Substring (cursor, rawText.Length - cursor);
				result.Append (last);
			}

			return result.ToString ();
		}

	}
}
