/*
 * Shows localized text on the sibling Text component, looking values up through Localize by key.
 * Start fills the label from the serialized key, but SetParams sets _hasInit first, so a formatted
 * value written before Start is not replaced by the raw lookup.
 */
using System;
using ULocalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeUIText : MonoBehaviour
{
	[SerializeField]
	private string _key;

	public static bool debugOn = true;

	private bool _hasInit;

	private void Start()
	{
		if (!_hasInit)
		{
			ResetText();
		}
	}

	public string ResetText()
	{
		return Set(_key);
	}

	public string text
	{
		get
		{
			return GetComponent<Text>().text;
		}
	}

	public string key
	{
		get { return _key; }
		set { Set(value); }
	}

	public string Set(string key)
	{
		string value;
		string moduleName;
		// The key is kept only when the lookup succeeds; on a miss the label and _key stay
		// unchanged and empty is returned.
		if (Localize.TryGetValue(key, out value, out moduleName))
		{
			_key = key;
			GetComponent<Text>().text = value;
			return value;
		}
		else
		{
			if (debugOn)
			{
				Debug.LogWarningFormat(gameObject, "value not found,key:{0}", key);
			}
			return string.Empty;
		}

	}

	public string Set(string moduleName, string key)
	{
		// Unlike Set(key), the key is stored before the lookup, so it changes even when the module
		// has no value.
		_key = key;

		string s = Localize.GetValue(moduleName, key);

		if (s == null)
		{
			if (debugOn)
			{
				Debug.LogWarningFormat(gameObject, "value not found for module:{0}", moduleName);
			}
			return string.Empty;
		}
		GetComponent<Text>().text = s;

		return s;
	}

	public string SetFormat(string moduleName, string key, params object[] ps)
	{
		_key = key;
		string s = Localize.GetValueFormat(moduleName, key, ps);

		if (s == null)
		{
			if (debugOn)
			{
				Debug.LogWarningFormat("value not found for module:{0},key:{1}", moduleName, key);
			}
			return string.Empty;
		}
		GetComponent<Text>().text = s;

		return s;
	}

	/// <summary>
	/// The first out value, the one Set displays, is used here as the format string. A bad format
	/// is logged rather than thrown, and the label keeps its old text.
	/// </summary>
	public void SetParams(params object[] ps)
	{
		try
		{
			string moduleName;
			string fmt;
			// An unknown _key leaves the text unchanged without logging.
			if (Localize.TryGetValue(_key, out fmt, out moduleName))
			{
				GetComponent<Text>().text = string.Format(fmt, ps);
			}
		}
		catch (Exception _e)
		{
			Debug.LogException(_e);
			Debug.LogError(key);
		}

		_hasInit = true;
	}
}
