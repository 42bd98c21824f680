/*
 * Exposes pointer-down and pointer-up as serialized TriggerEvent fields, so listeners can be wired
 * in the inspector or added in code. Each handler forwards its PointerEventData to the matching
 * event.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;

public class DownUpEventTrigger : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

    #region 代理属性
    [SerializeField]
    private EventTrigger.TriggerEvent _onDown = new EventTrigger.TriggerEvent();

    [SerializeField]
    private EventTrigger.TriggerEvent _onUp = new EventTrigger.TriggerEvent();

    public EventTrigger.TriggerEvent onDown{
        get {return _onDown;}
    }

    public EventTrigger.TriggerEvent onUp{
        get {return _onUp;}
    }
    #endregion

    #region 方法
    public void OnPointerDown(PointerEventData evt) {
        _onDown.Invoke(evt);
    }

    public void OnPointerUp(PointerEventData evt) {
        _onUp.Invoke(evt);
    }

    /// <summary>
    /// Releases the events, and the listeners they hold, when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        _onDown = null;
        _onUp = null;
    }
    #endregion
}
