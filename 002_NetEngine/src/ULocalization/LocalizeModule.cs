/*
 * Looks keys up in an ordered list of collections, the main one first and then the fallbacks,
 * returning the first non-null value. The constructor drops null collections and throws when every
 * one is null, so the list is never empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ULocalization
{
	public class LocalizeModule
	{
		private string _moduleName;
		private List<Collection> _collections = new List<Collection>();

		internal LocalizeModule(string moduleName, Collection main, params Collection[] fallbacks)
		{
			_moduleName = moduleName;

			if (main != null)
			{
				_collections.Add(main);
			}


			foreach (Collection c in fallbacks)
			{
				if (c != null)
				{
					if (main == null)
					{
						main = c;
					}

					_collections.Add(c);
				}
			}

			if (main == null)
			{
				throw new Exception("All fallback string collection is null!");
			}
		}


		public string moduleName { get { return _moduleName; } }
		/// <summary>
		/// This is the language of the first non-null collection passed in, the main one or else
		/// the first usable fallback.
		/// </summary>
		public string mainLanguage { get { return _collections[0].language; } }

		public string[] GetAllKeys()
		{
			foreach (Collection c in _collections)
			{
				if (c != null)
				{
					// Only the first collection's keys are returned; keys that exist only in a
					// fallback are left out.
					return c.GetAllKeys();
				}
			}

			throw new Exception("All collection is null");
		}

		public bool TryGet(string key, out string value)
		{
			// A null or empty key fails at once, before any collection is searched.
			if (string.IsNullOrEmpty(key))
			{
				value = string.Empty;
				return false;
			}

			foreach (Collection c in _collections)
			{
				if (c != null)
				{
					value = c[key];

					if (value != null)
					{
						return true;
					}
				}
			}

			value = string.Empty;
			return false;
		}

		public string Get(string key)
		{
			foreach (Collection c in _collections)
			{
				if (c != null)
				{
					string value = c[key];
					if (value != null)
					{
						return value;
					}

					// With debug on, each collection that misses logs a warning before the next
					// one is tried.
					if (Localize.debug)
					{
						Debug.LogWarningFormat("Can not find key = {0},Try fallback...", key);
					}
				}
			}

			if (Localize.debug)
			{
				Debug.LogWarningFormat("Finally Can not find key = {0},return empty)", key);
			}
			return string.Empty;
		}

	};
}
