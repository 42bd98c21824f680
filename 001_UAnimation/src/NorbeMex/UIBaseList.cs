using System;
using UnityEngine;
using UnityEngine.UI;

namespace NorbeMex
{
    /// <summary>
    /// Base of the lists built on a ScrollRect on the same object. Progress runs from 0 at the top
    /// (or left) to 1 at the bottom (or right).
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class UIBaseList : MonoBehaviour
    {
        /// <summary>
        /// Called with the new progress whenever the list scrolls.
        /// </summary>
        public Action<float> delegateOnProgressChange;

        public ScrollRect scrollRect
        {
            get { return GetComponent<ScrollRect>(); }
        }

        public RectTransform scrollRectContent
        {
            get { return scrollRect.content; }
        }

        /// <summary>
        /// Reports the scroll rect's moves to delegateOnProgressChange; call it once, from Awake.
        /// </summary>
        protected void SetupAllDelegate()
        {
            scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
        }

        void OnScrollValueChanged(Vector2 position)
        {
            if (delegateOnProgressChange != null)
            {
                delegateOnProgressChange(scrollRect.vertical ? 1 - position.y : position.x);
            }
        }
    }
}
