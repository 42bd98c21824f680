/*
 * Stores one event per enum member, keyed by the member's name string. Each entry runs its
 * serialized persistent calls first and then the listeners added at runtime. EnsureEntry creates
 * an entry on first request, while GetEntry and Contains search the list linearly. InvokeEvent
 * logs a warning and does nothing when no entry matches the value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace CynoVik {
	[Serializable]
	public class EnumableUnityEventsBase
	{
		private Type _enumType;

		internal EnumableUnityEventsBase(Type enumType) {
			_enumType = enumType;
		}

		public Type enumType {
			get { return _enumType; }
		}
	}

	[Serializable]
	public class EnumableUnityEventEntry {
		[SerializeField]
		private string _enumName;
		[SerializeField]
		private FunctionGroupPersistent _evt;

		/// <summary>
		/// Runtime listeners are not serialized, so they must be added again after the object is
		/// deserialized.
		/// </summary>
		private UnityAction _runtimeListeners;

		public EnumableUnityEventEntry(Enum enumValue) {
			_enumName = enumValue.ToString ();
		}

		public string enumName {
			get { return _enumName; }
		}

		/// <summary>
		/// Invoke reads the field rather than this property, so running an entry never creates a
		/// group.
		/// </summary>
		private FunctionGroupPersistent evt {
			get { 
				if (_evt == null) {
					_evt = new FunctionGroupPersistent ();
				}
				return _evt;
			}
		}

		public void Invoke() {

			if (_evt != null) {
				_evt.Invoke ();
			}

			if (_runtimeListeners != null) {
				_runtimeListeners.Invoke ();
			}
		}

		public void AddListener(UnityAction action) {
			_runtimeListeners += action;
		}

		public void RemoveListener(UnityAction action) {
			_runtimeListeners -= action;
		}
	}

	[Serializable]
	public class EnumableUnityEvents <T> : EnumableUnityEventsBase, ISerializationCallbackReceiver where T : struct, IConvertible {
		

		[SerializeField]
		protected List<EnumableUnityEventEntry> _entrys = new List<EnumableUnityEventEntry>();

		public EnumableUnityEvents() : base(typeof(T)){}

	  
		public void OnAfterDeserialize () {
		}

		public void OnBeforeSerialize() {

		}
			

		public void Clear() {
			_entrys.Clear ();
		}

		public int eventCount {
			get { return _entrys.Count; }
		}

		public bool Contains(T type) {
			for (int i = 0; i < _entrys.Count; i++) {
				// Matching is by ToString name. For example, an enum value Open matches the entry
				// stored as "Open".
				if (_entrys [i].enumName == type.ToString ()) {
					return true;
				}
			}
			return false;

		}

		public EnumableUnityEventEntry GetEntry (T eventType)
		{
			for (int i = 0; i < _entrys.Count; i++) {
				if (_entrys [i].enumName == eventType.ToString()) {
					return _entrys [i];
				}
			}

			return null;
		}
	
		public EnumableUnityEventEntry EnsureEntry (T eventType)
		{
			var entry = GetEntry (eventType);

			if (entry == null) {
				// The struct constraint cannot express Enum, so the value is converted to Enum to
				// reach the entry constructor.
				entry = new EnumableUnityEventEntry ((Enum)Convert.ChangeType(eventType, typeof(Enum)));
				_entrys.Add (entry);
			}
			return entry;
		}
		
		public void InvokeEvent (T type)
		{
			var entry = GetEntry (type);
			if (entry == null) {
				Debug.LogWarning ("Can not find event by type = " + type);
				return;
			}

			entry.Invoke ();
		}
	}
}
