/*
 * Fires UnityEvents set in the inspector when a UIScene page transition matches an entry's from
 * and to pages. An empty page name matches any page.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

/// <summary>
/// Triggers unity events when UISceneManager transition page.
/// </summary>
public class UIPageTransitionEvent : MonoBehaviour
{
	[Serializable]
	public class Event
	{
		public string fromPage;
		public string toPage;
		public UnityEvent onTransition;
	}

	[SerializeField] List<Event> _transitionEvents = new List<Event>();

	bool _registered;

	void Awake()
    {
		this.Register();
    }

	public void Register()
	{
		// This guard makes Register idempotent, so calls from both Awake and
		// UISceneEventDispatcher subscribe only once.
		if (_registered)
			return;
		_registered = true;
		UIScene.onGlobalPageTransition += OnGlobalPageTransition;

		// Replays the current page as a transition from an empty page, so entries with an empty
		// fromPage react to the page already showing.
		this.OnPageTransition(string.Empty, UISceneManager.current.currentPageID);
	}

	void OnDestroy()
	{
		UIScene.onGlobalPageTransition -= OnGlobalPageTransition;
	}

	void OnGlobalPageTransition(UIScene.PageTransitionEventArgs args)
	{
		this.OnPageTransition(args.fromPage, args.toPage);
	}

	void OnPageTransition(string from, string to)
	{
		foreach (var entry in _transitionEvents)
		{
			// For example, an empty fromPage with toPage "Shop" fires on any move into Shop.
			if (string.IsNullOrEmpty(entry.fromPage) || entry.fromPage == from)
			{
				if (string.IsNullOrEmpty(entry.toPage) || entry.toPage == to)
					entry.onTransition.Invoke();
			}
		}
	}
}
