/*
 * Parses markup of the form <name=value key=val ...>content</name> or <name .../> into a tree of
 * TagInfo nodes. FetchTagsV2 calls FindTagOpen at offset 0. FindTagOpen and FindTagEnd find the
 * next tag, and BeginTag builds its node, reads its parameters and closing bracket, and then hands
 * control back to one of them. The parse is one chain of nested calls, so the stack grows with
 * each tag. Top-level nodes collect in _resutTags, which persists between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace NorbeMex
{
	public class TagGenerator
	{
		bool _inTagContent;
		int _tagCloseFlag = -1;
		/// <summary>
		/// Receives every top-level tag. The one-argument FetchTagsV2 returns this same instance,
		/// so repeated calls on one generator append to it.
		/// </summary>
		List<TagInfo> _resutTags = new List<TagInfo>();

		public TagGenerator()
		{
		}


		/// <summary>
		/// A value ends at a space, a '&gt;', or a '/' directly followed by '&gt;'; index must be
		/// inside the string.
		/// </summary>
		bool CheckValueEnd(string content, int index)
		{
			if (content [index] == ' ') {
				return true;
			}
			if (content[index] == '>' ) {
				return true;
			}
			if (index < content.Length - 1 && content[index] == '/' && content [index + 1] == '>') {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves searchEndOffset past the first '&gt;' or '/&gt;'. Returns true for '&gt;', meaning
		/// content and an end tag follow. For '/&gt;' it marks the tag ended, sets its length and
		/// returns false.
		/// </summary>
		bool FindTagClose(string content, int searchStartOffset, TagInfo current, ref int searchEndOffset)
		{
			var match = tagCloseRegex.Match (content, searchStartOffset);
			if (match.Success) {
				searchEndOffset = match.Index + match.Length;
				if (match.Groups [1].Success) {
					return true;
				} else if (match.Groups [2].Success) {
					current.isEnd = true;
					current.length = match.Index + match.Length - current.globalCharIndex;
					return false;
				} else {
					throw new Exception ("Formate error:"+ content);
				}
			} else {
				throw new Exception ("Formate error:"+ content + ",searchStartOffset = " + searchStartOffset);
			}
		}


		/// <summary>
		/// Runs while currentTag is open. A nested opening tag becomes its child. The end tag must
		/// carry its name, and then parsing resumes in the parent, or at top level when there is
		/// none.
		/// </summary>
		void FindTagEnd(string text, int startIndex, TagInfo currentTag)
		{
			var m = tagOpenOrEndRegex.Match (text, startIndex);
			if (m.Success) {
				var group1 = m.Groups [1];
				var group4 = m.Groups [4];
				var group5 = m.Groups [5];
				Group tagEndName = m.Groups [6];
				if (group1.Success) {
					BeginTag (m, group1, group4, group5, text, currentTag);
				} else if (tagEndName.Success) {
					//parse tag;
					var endTagName = tagEndName.Value;
					if (endTagName != currentTag.tagName) {
						throw new Exception ("Tag Name does not match. start with " + currentTag.tagName + ",but end with " + endTagName);
					}

					var contentStart = currentTag.globalCharIndex + currentTag.contentOffset;
					var content = text.Substring (contentStart, m.Index - contentStart);
					currentTag.content = content;

					// Example: a tag at 10 whose end tag '</b>' sits at 30 gets length 30 + 4 - 10
					// = 24.
					currentTag.length = m.Index + m.Length - currentTag.globalCharIndex;

					var nextParent = currentTag.parent;
					if (nextParent == null || nextParent.isEnd) {
						FindTagOpen (text, m.Index + m.Length, nextParent);
					} else {
						FindTagEnd (text, m.Index + m.Length, nextParent);
					}
				}
			} else {
				throw new Exception ("Can not find tag end!");
			}
		}

		/// <summary>
		/// The \G anchor makes each name= start exactly where the last value ended, with only
		/// spaces between them. A value runs to the first unquoted terminator. endIndex stays at
		/// startIndex when no pair is present. A repeated name makes Add throw.
		/// </summary>
		void DecodeParams(string text, int startIndex, Dictionary<string, string> ps, out int endIndex)
		{
			endIndex = startIndex;
			while (true) {
				var m = tagParamRegex.Match (text, startIndex);
				if (!m.Success) {
					return;
				}

				string pname = m.Groups [1].Value.Trim();
				//value star index

				int valueStart = m.Index + m.Length;

				endIndex = valueStart;

				bool inQuotes = false;

				for (int i = valueStart; i < text.Length; i++) {
					if (text [i] == '"') {
						inQuotes = !inQuotes;
					}
					if (!inQuotes) {
						if (CheckValueEnd (text, i)) {
							string val = text.Substring (valueStart, i - valueStart);
							val = val.Trim (' ', '"');
							ps.Add (pname, val);
							// Restarts on the terminator; a space there is taken up by the
							// pattern's leading [ ]*.
							startIndex = i;
							endIndex = i;
							break;
						}
					}
				}
				// No end was found (an unclosed quote or the end of the text), so no parameter follows.
				if (startIndex < valueStart) {
					return;
				}
			}
		}

		/// <summary>
		/// Group 1 is the name, group 4 the optional value after '=', and group 5 the character
		/// ending them; the lazy value stops at the first space, '&gt;' or '/&gt;'.
		/// </summary>
		static Regex tagOpenRegex = new Regex(@"<([\w]+)((=(.+?))?(/>| |>))?");
		static Regex tagCloseRegex = new Regex(@"(>)|(/>)");
		static Regex tagParamRegex = new Regex(@"\G[ ]*([\w]+)=");
		static Regex tagEndRegex = new Regex(@"</([\w]+)>");
		/// <summary>
		/// Same groups as tagOpenRegex, plus group 6 for an end tag's name.
		/// </summary>
		static Regex tagOpenOrEndRegex = new Regex(@"<([\w]+)((=(.+?))?(/>| |>))?|</([\w]+)>");

		public class TagInfo
		{
			public string tagName;
			public string tagValue;
			/// <summary>
			/// Measured from the parent's content start, or from the start of the text for a
			/// top-level tag.
			/// </summary>
			public int localStartCharIndex;
			public int length;
			public int contentOffset;
			public string content;
			internal string formatedContent;
			public bool quad;
			public TagInfo parent{
				get{
					return _parent;
				}
			}

			/// <summary>
			/// Example: a parent at 10 with contentOffset 6 has content from 16, so a child with
			/// local index 4 is at 20.
			/// </summary>
			public int globalCharIndex{
				get{
					int parentContentStart = 0;
					if (_parent != null) {
						parentContentStart = _parent.globalCharIndex + _parent.contentOffset;
					}
					return parentContentStart + localStartCharIndex;
				}
			}

			public void AddChild(TagInfo child)
			{
				subTags.Add (child);
				child._parent = this;
			}

			public void RemoveChild(TagInfo child)
			{
				subTags.Remove (child);
				child._parent = null;
			}

			TagInfo _parent;
			public bool isEnd;

			public List<TagInfo> subTags = new List<TagInfo>();
			public Dictionary<string, string> parameters = new Dictionary<string, string>();

			public int formatedPositionIndex = -1;

			public string TryGet(string key)
			{
				if (parameters.ContainsKey (key)) {
					return parameters [key];
				}
				return null;
			}

			public string text{
				get{
					if (!parameters.ContainsKey ("text")) {
						return string.Empty;
					}
					return parameters ["text"];
				}
				set{
					if (!parameters.ContainsKey ("text")) {
						parameters.Add ("text",string.Empty);
					}
					parameters ["text"] = value;
				}
			}

			public string GetValue(string key)
			{
				if (parameters.ContainsKey (key)) {
					return parameters [key];
				}
				return null;
			}

			public void SetValue(string key, object value)
			{
				if (parameters.ContainsKey (key)) {
					parameters [key] = value.ToString();
				} else {
					parameters.Add (key, value.ToString ());
				}
			}

			/// <summary>
			/// A missing key gives 0. Parse and ToString both use the current culture, and a
			/// non-numeric string makes Parse throw.
			/// </summary>
			public float width{
				get{
					if (!parameters.ContainsKey ("width")) {
						return 0;
					}
					return float.Parse (parameters ["width"]);
				}
				set{
					if (!parameters.ContainsKey ("width")) {
						parameters.Add ("width", "0");
					}
					parameters ["width"] = value.ToString ();
				}
			}

			public float height{
				get{
					if (!parameters.ContainsKey ("height")) {
						return 0;
					}
					return float.Parse (parameters ["height"]);
				}
				set{
					if (!parameters.ContainsKey ("height")) {
						parameters.Add ("height", "0");
					}
					parameters ["height"] = value.ToString ();
				}
			}

		}

		void BeginTag(Match match,Group nameGroup, Group valueGroup,Group closeGroup, string text,TagInfo parentTag)
		{
			TagInfo tagInfo = new TagInfo();

			// Turns the absolute match position into one relative to the parent's content start.
			tagInfo.localStartCharIndex = parentTag == null ? match.Index : match.Index - parentTag.globalCharIndex - parentTag.contentOffset;

			tagInfo.tagName = nameGroup.Value;
			if (valueGroup.Success) {
				tagInfo.tagValue = WWW.UnEscapeURL (valueGroup.Value);
			}
			tagInfo.parameters = new Dictionary<string, string> ();
			int paramEndIndex = 0;
			int searchStartOffset = closeGroup.Index;

			DecodeParams (text, searchStartOffset, tagInfo.parameters, out paramEndIndex);
			if (paramEndIndex == 0) {
				throw new Exception ("parse failed");
			}
			//regist to parent
			if (parentTag != null) {
				parentTag.AddChild (tagInfo);
			} else {
				_resutTags.Add (tagInfo);
			}

			bool singleTag = FindTagClose (text, paramEndIndex, tagInfo, ref paramEndIndex);


			// Kept relative to the tag's own start, as globalCharIndex and the formatter add it.
			tagInfo.contentOffset = paramEndIndex - tagInfo.globalCharIndex;
			tagInfo.isEnd = !singleTag;
			if (!tagInfo.isEnd) {
				//find next parent end
				FindTagEnd (text, paramEndIndex, tagInfo);
			} else {
				if (parentTag == null || parentTag.isEnd) {
					FindTagOpen (text, paramEndIndex, parentTag);
				} else {
					FindTagEnd (text, paramEndIndex, parentTag);
				}
			}
		}

		void FindTagOpen(string text, int startIndex, TagInfo current)
		{
			var m = tagOpenRegex.Match (text, startIndex);
			if (! m.Success) {
				return;
			}
			var group1 = m.Groups [1];
			var group4 = m.Groups [4];
			var group5 = m.Groups [5];
			BeginTag (m, group1, group4, group5, text, current);
		}


		/// <summary>
		/// On a format error the exception is logged, and tags parsed before it stay in the list.
		/// </summary>
		public List<TagInfo> FetchTagsV2(string text)
		{
			try
			{
				FindTagOpen(text, 0, null);
			}
			catch(Exception exc)
			{
				Debug.LogException (exc);
			}
			return _resutTags;
		}

		public bool FetchTagsV2(string text, List<TagInfo> tags)
		{
			// The caller's list becomes the shared result list. The result counts entries it
			// already held, and errors are swallowed.
			_resutTags = tags;
			try
			{
	            FindTagOpen(text, 0, null);
			}
			catch(Exception)
			{
			}
			return _resutTags.Count > 0;
		}

		/// <summary>
		/// %20 is replaced first, so "%2520" becomes "%20" rather than a space.
		/// </summary>
		string UnEscapeURL(string url)
		{
			url = url.Replace ("%20", " ");
			url = url.Replace ("%25", "%");
			return url;

		}

	}
}
