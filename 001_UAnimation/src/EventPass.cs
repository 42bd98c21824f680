/*
 * Re-sends click, down and up pointer events to objects under the one the pointer hit, so covered
 * UI still reacts. Each handler raycasts everything under the pointer. It then executes the same
 * event on up to passCount hits other than the current raycast target, in the order RaycastAll
 * returns them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pass the event to others object hiden behind.Can be used to achieve highlight effect
/// </summary>
public class EventPass : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

    [SerializeField]
    int _passCount = 1;
    public int passCount
    {
        get { return _passCount; }
    }

    /// <summary>
    /// Reused across calls so each event does not allocate a new list; it is cleared at the start
    /// of each pass.
    /// </summary>
    List<RaycastResult> results = new List<RaycastResult>();

    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerUpHandler);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
       where T : IEventSystemHandler
    {
        results.Clear();
        EventSystem.current.RaycastAll(data, results);

        GameObject current = data.pointerCurrentRaycast.gameObject;
        int passed = 0;
        for (int i = 0; i < results.Count; i++)
        {
            // Example: with passCount 1 and hits [current, A, B], only A gets the event and B is
            // never reached.
            if (current != results[i].gameObject)
            {
                ExecuteEvents.Execute(results[i].gameObject, data, function);
                passed++;

                if(passed >= _passCount)
                {
                    break;
                }
            }
        }
    }
}
