// Stand-in for the Countly analytics SDK's CountlyManager: the app key, the enabled switch and the
// events emitted, kept in order instead of being sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class CountlyManager : MonoBehaviour
{
    /// <summary>One emitted event, as it was given to Emit.</summary>
    public class Event
    {
        public string key;
        public int count;
        public Dictionary<string, string> segmentation;
    }

    static CountlyManager _instance;

    /// <summary>The one manager: made on first use and kept across scene loads.</summary>
    public static CountlyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("CountlyManager").AddComponent<CountlyManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public string appKey;

    /// <summary>Every event emitted, oldest first.</summary>
    public readonly List<Event> events = new List<Event>();

    public static void Emit(string key, int count, Dictionary<string, string> segmentation)
    {
        Instance.events.Add(new Event { key = key, count = count, segmentation = segmentation });
    }
}
