using System;
using UnityEngine.Events;

namespace CynoVik
{
    /// <summary>
    /// The group of functions set in the inspector for one event; Invoke calls them all.
    /// </summary>
    [Serializable]
    public class FunctionGroupPersistent : UnityEvent
    {
    }
}
