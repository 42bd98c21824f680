/*
 * Runs a named state machine whose states carry Enter and Leave UnityEvents. States are authored
 * in the serialized _statusList; after deserialization they are indexed by name in _statusMap, and
 * each Status indexes its own event entries by type in the same way. Setting status checks the new
 * name, then fires Leave on the old state and Enter on the new one. OnDestroy drops every event
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class UIStatusControl : MonoBehaviour, ISerializationCallbackReceiver
{
    private Dictionary<string, Status> _statusMap = new Dictionary<string, Status>();
    [SerializeField]
    [HideInInspector]
    private List<Status> _statusList;
    /// <summary>
    /// Not serialized, so it starts null and the first assignment fires only Enter.
    /// </summary>
    private string _status;
    private List<StatusTransition> _transitions = new List<StatusTransition>();

    public string status
    {
        get
        {
            return _status;
        }

        set
        {
            // Unknown names throw before anything changes; assigning the current state again does
            // nothing and fires no events.
            if (!_statusMap.ContainsKey(value))
            {
                throw new Exception("Cant find status:" + value);
            }
            if (_status == value)
            {
                return;
            }
            // _status is updated before the events run, so handlers that read status already see
            // the new name.
            var oldStatus = _status;
            _status = value;
            InvokeEventByType(oldStatus, StatusEventType.Leave);
            InvokeEventByType(value, StatusEventType.Enter);
        }
    }

    private StatusTransition AddTransition(string from, string to)
    {
        var trans = new StatusTransition(from, to);
        _transitions.Add(trans);
        return trans;
    }

    /// <summary>
    /// Null names, and states with no entry of this type, are skipped silently.
    /// </summary>
    private void InvokeEventByType(string statusName, StatusEventType type)
    {
        if (statusName == null)
        {
            return;
        }
        var st = _statusMap[statusName];
        if (!st.Contains(type))
        {
            return;
        }
        st.GetEntry(type).evt.Invoke();
    }
    /// <summary>
    /// Throws KeyNotFoundException for an unknown name.
    /// </summary>
    public Status GetStatus(string statusName)
    {
        return _statusMap[statusName];
    }
    public string[] GetAllStatusNames()
    {
        return _statusMap.Keys.ToArray();
    }
    /// <summary>
    /// Rebuilds the lookup from the serialized list on each load; a duplicate state name makes
    /// Dictionary.Add throw.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _statusMap.Clear();
        foreach (var status in _statusList)
        {
            _statusMap.Add(status.name, status);
        }
    }

    public void OnBeforeSerialize()
    {
    }
    private void OnDestroy()
    {
        foreach (var status in _statusMap.Values)
        {
            status.Destroy();
        }
        _statusMap = null;
    }
    [Serializable]
    public class Status : ISerializationCallbackReceiver
    {
        [SerializeField] private string _name;

        [SerializeField] [Obsolete] private UnityEvent _event;

        [SerializeField] private List<StatusEventEntry> _events = new List<StatusEventEntry>();
        private Dictionary<StatusEventType, StatusEventEntry> _eventMap = new Dictionary<StatusEventType, StatusEventEntry>();
        public string name
        {
            get
            {
                return _name;
            }
        }

        public int eventCount
        {
            get { return _eventMap.Count; }
        }

        public bool Contains(StatusEventType type)
        {
            return _eventMap.ContainsKey(type);
        }

        /// <summary>
        /// Returns the entry for this type, or creates one and adds it to both the serialized list
        /// and the lookup, so the list stays the saved source that OnAfterDeserialize rebuilds
        /// from.
        /// </summary>
        public StatusEventEntry EnsureEntry(StatusEventType type)
        {
            if (_eventMap.ContainsKey(type))
            {
                return _eventMap[type];
            }
            var entry = new StatusEventEntry(type);
            _events.Add(entry);
            _eventMap.Add(type, entry);
            return entry;
        }

        public StatusEventEntry GetEntry(StatusEventType type)
        {
            return _eventMap[type];
        }
        /// <summary>
        /// A duplicate event type in the list makes Add throw.
        /// </summary>
        public void OnAfterDeserialize()
        {
            _eventMap.Clear();
            foreach (var entry in _events)
            {
                _eventMap.Add(entry.eventType, entry);
            }
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Nulls each entry's event in both collections, then drops the collections themselves.
        /// </summary>
        public void Destroy()
        {
            foreach(var entry in _eventMap.Values)
            {
                entry.evt = null;
            }
            foreach(var entry in _events)
            {
                entry.evt = null;
            }
            _eventMap = null;
            _events = null;
        }
    }

    /// <summary>
    /// One event of one type on a state; the type is fixed at construction.
    /// </summary>
    [Serializable]
    public class StatusEventEntry
    {
        [SerializeField] private StatusEventType _eventType;

        [SerializeField] private UnityEvent _event;

        [SerializeField] private string _targetStatus;

        public StatusEventEntry(StatusEventType type)
        {
            _eventType = type;
        }
        public StatusEventType eventType
        {
            get { return _eventType; }
        }

        public UnityEvent evt
        {
            get { return _event; }
            set { _event = value; }
        }
    }
    /// <summary>
    /// Pairs a source state name with a target state name.
    /// </summary>
    [Serializable]
    public class StatusTransition
    {
        [SerializeField] private string _fromStatus;

        [SerializeField] private string _toStatus;

        [SerializeField] private UnityAction _event;

        public StatusTransition(string from, string to)
        {
            _fromStatus = from;
            _toStatus = to;
        }

        public string fromStatus
        {
            get { return _fromStatus; }
        }

        public string toStatus
        {
            get { return _toStatus; }
        }

    }

    /// <summary>
    /// Unity saves these as their integer values, so changing the numbers changes how saved entries
    /// load.
    /// </summary>
    public enum StatusEventType
    {
        Enter = 0,
        Leave = 1,
    }
}
