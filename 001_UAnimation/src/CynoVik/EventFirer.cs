/*
 * Lets a component fire named events from strings. EventFirer.Fire finds the matching EventEntry
 * in its EventGroup, runs its persistent calls and then its runtime callback, and finally reports
 * the firing to the static onEventFire hook. FireGlobal reaches only that hook and passes null as
 * the sender. Entries are found by linear name search, unknown names are ignored, and EnsureEntry
 * adds an entry on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CynoVik
{
	[Serializable]
	public class EventGroup {
		[SerializeField]
		private List<EventEntry> _eventList = new List<EventEntry>();

		public void Clear() {
			_eventList.Clear ();
		}

		public int Count {
			get { return _eventList.Count; }
		}

		public bool Contains (string eventName) {
			for (int i = 0; i < _eventList.Count; i++) {
				if (_eventList [i].eventName == eventName) {
					return true;
				}
			}
			return false;
		}

		public EventEntry FindEntry (string eventName)
		{
			for (int i = 0; i < _eventList.Count; i++) {
				if (_eventList [i].eventName == eventName) {
					return _eventList [i];
				}
			}

			return null;
		}

		public EventEntry EnsureEntry (string eventName) {

			var entry = FindEntry (eventName);
		
			if (entry == null) {
				entry = new EventEntry (eventName);
				_eventList.Add (entry);
			}
			return entry;
		}

		public void InvokeEvent (string eventName)
		{
			var entry = FindEntry (eventName);
			if (entry != null) {
				entry.Invoke ();
			}
		}
	}

	[Serializable]
	public class EventEntry {

		[SerializeField]
		private string _eventName;
		[SerializeField]
		private FunctionGroupPersistent _persistentCalls;

		private UnityAction _runtimeCall;

		public EventEntry (string eventName) {
			_eventName = eventName;
		}

		public string eventName {
			get { return _eventName; }
		}

		public FunctionGroupPersistent persistentCalls {
			get { 
				if (_persistentCalls == null) {
					_persistentCalls = new FunctionGroupPersistent ();
				}
				return _persistentCalls;
			}
		}

		/// <summary>
		/// Holds a single delegate, so assigning a new one replaces any earlier callback unless the
		/// caller combines them with +=.
		/// </summary>
		public UnityAction onCall {
			get { return _runtimeCall; }
			set { _runtimeCall = value; }
		}

		public void Invoke() {
			// The persistent group may be null until created; then only the runtime call runs.
			if (_persistentCalls != null) {
				_persistentCalls.Invoke ();
			}
			if (onCall != null) {
				onCall.Invoke ();
			}
		}
	}

	public class EventFirer : MonoBehaviour {

		/// <summary>
		/// A single static hook shared by all firers. It receives the firing component, or null
		/// when called from FireGlobal.
		/// </summary>
		public static Action<EventFirer, string> onEventFire;

		[SerializeField]
		private EventGroup _events;


		public void Fire(string eventName) {
			_events.InvokeEvent (eventName);

			if (onEventFire != null) {
				onEventFire (this, eventName);
			}
		}

		public static void FireGlobal(string eventName){
			if (onEventFire != null) {
				onEventFire (null, eventName);
			}
		}

		public EventGroup events {
			get { 
				if (_events == null) {
					_events = new EventGroup ();
				}
				return _events;
			}
		}

		/// <summary>
		/// Drops the group reference. Reading the events property afterward would create a new,
		/// empty group.
		/// </summary>
		void OnDestroy() {
			_events = null;
		}
	}
}
