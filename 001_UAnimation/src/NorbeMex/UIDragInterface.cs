using UnityEngine.EventSystems;

namespace NorbeMex
{
    /// <summary>
    /// Drag, begin-drag and end-drag in one interface, so the EventSystem delivers all three to its
    /// implementer.
    /// </summary>
    public interface UIDragInterface : IDragHandler, IBeginDragHandler, IEndDragHandler
    {
    }
}
