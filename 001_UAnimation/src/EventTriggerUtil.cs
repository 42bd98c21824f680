using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// trigger system utility
/// </summary>
public static class EventTriggerUtil
{
    /// <summary>
    /// create trigger entry of the type if not exist
    /// </summary>
    public static EventTrigger.Entry EnsureEntry(GameObject go, EventTriggerType type)
    {
        //check if there is a trigger component
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        // Adds the EventTrigger component on demand, so calling Add on a plain object is enough.
        if (trigger == null)
        {
            trigger = go.AddComponent<EventTrigger>();
        }

        //check if exist entry
        EventTrigger.Entry entry = trigger.triggers.Find(obj => { return obj.eventID == type; });

        //create if not exist
        if (entry == null)
        {
            // At most one entry per event type is created here; later listeners for the same type
            // share this entry.
            entry = new EventTrigger.Entry()
            {
                eventID = type
            };

            trigger.triggers.Add(entry);
        }

        return entry;
    }

    /// <summary>
    /// get trigger entry of the type
    /// </summary>
    public static EventTrigger.Entry GetEntry(GameObject go, EventTriggerType type)
    {
        // Lookup only; unlike EnsureEntry, this never adds components or entries, and returns null
        // when either is absent.
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if(trigger == null)
        {
            return null;
        }

        return trigger.triggers.Find(obj => { return obj.eventID == type; });
    }

    public static void Add(GameObject go, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        // Adding the same action twice registers it twice, so it will run twice.
        EnsureEntry(go, type).callback.AddListener(action);
    }

    public static void Remove(GameObject go, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        EventTrigger.Entry entry = GetEntry(go, type);
        // Removing from an object that never had the entry only warns and does nothing else.
        if(entry == null)
        {
            Debug.LogWarning("No trigger entry found at gameObject ", go);
            return;
        }

        entry.callback.RemoveListener(action);
    }
}
