/*
 * Forwards pointer enter and exit events to two inspector-editable trigger events, passing the
 * PointerEventData to their listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EnterExitEventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    [SerializeField]
    EventTrigger.TriggerEvent _onEnter = new EventTrigger.TriggerEvent();
    [SerializeField]
    EventTrigger.TriggerEvent _onExit = new EventTrigger.TriggerEvent();

    public EventTrigger.TriggerEvent onEnter
    {
        get { return _onEnter; }
    }

    public EventTrigger.TriggerEvent onExit
    {
        get { return _onExit; }
    }

    public void OnPointerEnter(PointerEventData evt)
    {
        _onEnter.Invoke(evt);
    }

    public void OnPointerExit(PointerEventData evt)
    {
        _onExit.Invoke(evt);
    }

    void OnDestroy()
    {
        // After destruction the onEnter and onExit properties return null.
        _onExit = null;
        _onEnter = null;
    }
}
