/*
 * Wraps one module's string table for one language; the indexer returns null for a missing key,
 * which callers treat as not found.
 */
using System.Collections.Generic;
using System.Linq;


namespace ULocalization
{
	public class Collection
	{
		public string moduleName;
		public string language;
		private Dictionary<string, string> _strings;
		public Collection()
		{
			_strings = new Dictionary<string, string>();
		}

		public Collection(Dictionary<string, string> strings)
		{
			// The given dictionary is stored by reference, not copied.
			_strings = strings;
		}

		public bool ContainsKey(string key)
		{
			return _strings.ContainsKey(key);
		}

		public string[] GetAllKeys()
		{
			return _strings.Keys.ToArray();
		}

		public string this[string key]
		{
			get
			{
				if (_strings.ContainsKey(key))
				{
					return _strings[key];
				}

				return null;
			}
		}
	}
}
