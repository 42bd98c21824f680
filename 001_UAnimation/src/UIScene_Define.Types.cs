/*
 * Nested types for UIScene: the events raised around async page jumps, the page modes, and a start
 * callback.
 */
using System;
using CynoVik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene
{
    public enum EventType
    {
        BeginToPageAsync,
        EndToPageAsync,
    }
    public enum PageMode
    {
        Single,
        Additive,
        Replace,
    }
    [System.Serializable]
    public class SceneEvent : EnumableUnityEvents<EventType>
    {
    }
    public Action onStart;
}
