/*
 * Obsolete vertical list on UIBaseList. It sets up its delegates in Awake and exposes the
 * content's VerticalLayoutGroup, the vertical scrollbar and a progress value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NorbeMex
{
    [Obsolete]
    public class UIVerticalCommonList : UIBaseList
    {
        void Awake()
        {
            this.SetupAllDelegate();
        }

        public VerticalLayoutGroup layoutGroup
        {
            get { return scrollRectContent.GetComponent<VerticalLayoutGroup>(); }
        }

        public Scrollbar scrollbar
        {
            get { return this.scrollRect.verticalScrollbar; }
        }

        public float progress
        {
            // Inverts the normalized position so 0 is the top and 1 the bottom; the setter also
            // notifies delegateOnProgressChange.
            get { return 1 - this.scrollRect.verticalNormalizedPosition; }
            set
            {
                this.scrollRect.verticalNormalizedPosition = 1 - value;
                if (this.delegateOnProgressChange != null)
                {
                    this.delegateOnProgressChange(value);
                }
            }
        }
    }
}
