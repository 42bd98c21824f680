/*
 * Turns pointer down, up and drag events on this object into static callbacks, so Lua or C#
 * listeners can subscribe without a reference to the component. Down and up come from a
 * DownUpEventTrigger, which Awake adds if it is missing. Drag events come from Unity's EventSystem
 * handler interfaces.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[SLua.CustomLuaClass]
public class ScreenTouch : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public static Action<PointerEventData> onDrag;
    public static Action<PointerEventData> onDown;
    public static Action<PointerEventData> onUp;
    public static Action<PointerEventData> onBeginDrag;
    public static Action<PointerEventData> onEndDrag;

    void Awake()
    {
        // The trigger is reused if one is already present, so two listeners are never wired to two
        // components.
        var dwUpCom = GetComponent<DownUpEventTrigger>();
        if (dwUpCom == null)
            dwUpCom = gameObject.AddComponent<DownUpEventTrigger>();

        dwUpCom.onDown.AddListener(OnPointerDown);
        dwUpCom.onUp.AddListener(OnPointerUp);
    }

    public void OnPointerDown(BaseEventData evt)
    {
        if (onDown != null)
            onDown(evt as PointerEventData);
    }

    public void OnPointerUp(BaseEventData evt)
    {
        if (onUp != null)
            onUp(evt as PointerEventData);
    }


    public void OnDrag(PointerEventData evt)
    {
        if (onDrag != null)
            onDrag(evt);
    }

    public void OnBeginDrag(PointerEventData evt)
    {
        if (onBeginDrag != null)
            onBeginDrag(evt);
    }

    public void OnEndDrag(PointerEventData evt)
    {
        if (onEndDrag != null)
            onEndDrag(evt);
    }

    void OnDestroy() {
        // The callbacks are static, so destroying any ScreenTouch clears every listener, including
        // those added for other instances.
        onDrag = null;
        onDown = null;
        onUp = null;
        onBeginDrag = null;
        onEndDrag = null;

        // The listeners are removed from the trigger because the trigger can outlive this script
        // on the same object.
        var dwUpCom = GetComponent<DownUpEventTrigger>();
        if (dwUpCom != null)
        {
            dwUpCom.onDown.RemoveListener(OnPointerDown);
            dwUpCom.onUp.RemoveListener(OnPointerUp);
        }
    }
}
