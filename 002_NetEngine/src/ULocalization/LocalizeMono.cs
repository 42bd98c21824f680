/*
 * Hosts coroutines for code that is not a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace ULocalization
{
	public class LocalizeMono : MonoBehaviour
	{
		private static LocalizeMono _instance;

		public static LocalizeMono Instance
		{
			get
			{
				// Unity's null check is also true for a destroyed object, so a new persistent host
				// is made.
				if (_instance == null)
				{
					_instance = new GameObject("LocalizeMono").AddComponent<LocalizeMono>();
					DontDestroyOnLoad(_instance.gameObject);
				}

				return _instance;
			}
		}

		public static Coroutine Run(IEnumerator it)
		{
			return Instance.StartCoroutine(it);
		}
	}
}
