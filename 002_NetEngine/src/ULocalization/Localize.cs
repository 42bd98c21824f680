using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace ULocalization
{
	/// <summary>
	/// Static entry for every lookup. A module's strings in one language are a JSON object of key to
	/// text, the TextAsset at Resources "Localization/&lt;language&gt;/&lt;module&gt;". Load builds the
	/// module from the language asked for and then its fallbacks, in that order.
	/// </summary>
	public static class Localize
	{
		public const string ROOT = "Localization";

		/// <summary>
		/// Logs every key that is missing or only found in a fallback.
		/// </summary>
		public static bool debug = false;

		// In load order; lookups without a module name take the first module holding the key.
		private static List<LocalizeModule> _modules = new List<LocalizeModule>();

		/// <summary>
		/// Loads the module on LocalizeMono; when it is done it replaces a module of the same name.
		/// A language with no asset is skipped, and a module with none at all is not added.
		/// </summary>
		public static Coroutine Load(string moduleName, string language, params string[] fallbackLanguages)
		{
			return LocalizeMono.Run(LoadModule(moduleName, new[] { language }.Concat(fallbackLanguages).ToArray()));
		}

		static IEnumerator LoadModule(string moduleName, string[] languages)
		{
			ResourceRequest[] requests = languages.Select(l => Resources.LoadAsync<TextAsset>(ROOT + "/" + l + "/" + moduleName)).ToArray();
			foreach (ResourceRequest request in requests)
			{
				yield return request;
			}

			Collection[] collections = new Collection[languages.Length];
			for (int i = 0; i < languages.Length; i++)
			{
				TextAsset asset = requests[i].asset as TextAsset;
				if (asset == null)
				{
					if (debug)
					{
						Debug.LogWarningFormat("Can not find collection {0}/{1}", languages[i], moduleName);
					}
					continue;
				}

				collections[i] = new Collection(JsonMapper.ToObject<Dictionary<string, string>>(asset.text));
				collections[i].moduleName = moduleName;
				collections[i].language = languages[i];
			}

			LocalizeModule module = new LocalizeModule(moduleName, collections[0], collections.Skip(1).ToArray());
			_modules.RemoveAll(m => m.moduleName == moduleName);
			_modules.Add(module);
		}

		/// <summary>
		/// Searches every module; moduleName tells which one held the key.
		/// </summary>
		public static bool TryGetValue(string key, out string value, out string moduleName)
		{
			foreach (LocalizeModule m in _modules)
			{
				if (m.TryGet(key, out value))
				{
					moduleName = m.moduleName;
					return true;
				}
			}

			if (debug)
			{
				Debug.LogWarningFormat("Can not find key = {0} in any module", key);
			}
			value = string.Empty;
			moduleName = null;
			return false;
		}

		/// <summary>
		/// Null when the module is not loaded; a key missing from a loaded module gives an empty string.
		/// </summary>
		public static string GetValue(string moduleName, string key)
		{
			LocalizeModule module = _modules.Find(m => m.moduleName == moduleName);
			if (module == null)
			{
				if (debug)
				{
					Debug.LogWarningFormat("Can not find module = {0}", moduleName);
				}
				return null;
			}

			return module.Get(key);
		}

		public static string GetValueFormat(string moduleName, string key, params object[] ps)
		{
			string value = GetValue(moduleName, key);
			if (value == null)
			{
				return null;
			}

			return string.Format(value, ps);
		}

		/// <summary>
		/// Searches every module, as TryGetValue does; a missing key gives an empty string.
		/// </summary>
		public static string GetValueFormat(string key, string[] ps)
		{
			string value;
			string moduleName;
			if (!TryGetValue(key, out value, out moduleName))
			{
				return string.Empty;
			}

			return string.Format(value, ps);
		}
	}
}
