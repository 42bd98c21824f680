/*
 * Extends the UI Button so that designers can attach UnityEvents to visual selection states. Each
 * serialized entry pairs a public State value with an event, and whenever the base Button changes
 * its visuals, the matching entries fire in list order. The static map translates the public enum
 * into Button's protected SelectionState so the two can be compared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FButton : Button
{
    [System.Serializable]
    public class SelectionStateEvent
    {
        [SerializeField]
        private State _state;
        [SerializeField]
        private UnityEvent _event;

        public State state
        {
            get { return _state; }
        }

        public UnityEvent evt
        {
            get { return _event; }
        }
    }

    [SerializeField]
    private List<SelectionStateEvent> _selectionEvents = new List<SelectionStateEvent>();

    private static Dictionary<State, SelectionState> _stateMap = new Dictionary<State, SelectionState>()
            {
                {State.Normal, SelectionState.Normal},
                {State.Disabled, SelectionState.Disabled},
                {State.Highlighted, SelectionState.Highlighted},
                {State.Pressed, SelectionState.Pressed},
            };

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
    }

    /// <summary>
    /// Runs the base visual transition first, then fires every entry whose mapped state equals the
    /// new one. Duplicate entries fire once each, and a SelectionState value that is absent from
    /// the map never matches any entry.
    /// </summary>
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        for (int i = 0; i < _selectionEvents.Count; ++i)
        {
            if (_stateMap[_selectionEvents[i].state] == state)
            {
                _selectionEvents[i].evt.Invoke();
            }
        }
    }

    public enum State
    {
        Normal,
        Disabled,
        Pressed,
        Highlighted
    }
}
