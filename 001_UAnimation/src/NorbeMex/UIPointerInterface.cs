using UnityEngine.EventSystems;

namespace NorbeMex
{
    /// <summary>
    /// Pointer click, down and up in one interface, so the EventSystem delivers all three to its
    /// implementer.
    /// </summary>
    public interface UIPointerInterface : IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
    }
}
