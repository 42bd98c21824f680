/*
 * Drives a UIColorGradient from four parallel color arrays, one per side. Setting currentIndex
 * copies the entry at that index from each array into the matching side of the gradient.
 * AutoSwitchColor advances the index in a loop.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NorbeMex
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    [RequireComponent(typeof(UIColorGradient))]
    public class UITextGradientSwitcher : MonoBehaviour
    {


        /// <summary>
        /// The arrays may differ in length; an index past the end of one array leaves that side's
        /// color unchanged.
        /// </summary>
        public Color[] colorsLeft = new Color[2];
        public Color[] colorsRight = new Color[2];
        public Color[] colorsTop = new Color[2];
        public Color[] colorsBottom = new Color[2];

        UIColorGradient _gradient;
        private UIColorGradient gradient {
            get
            {
                if (_gradient == null)
                {
                    _gradient = GetComponent<UIColorGradient>();
                }
                return _gradient;
            }
        }

        private int _currentIndex;

        public int currentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                _currentIndex = value;
                if (gradient != null)
                {
                    // Each side is checked on its own: with colorsLeft of length 3 and colorsTop
                    // of length 2, index 2 sets the left color and leaves the top color as it was.
                    if (colorsLeft.Length > value)
                    {
                        gradient.colorLeft = colorsLeft[_currentIndex];
                    }
                    if (colorsRight.Length > value)
                    {
                        gradient.colorRight = colorsRight[_currentIndex];
                    }
                    if (colorsTop.Length > value)
                    {
                        gradient.colorTop = colorsTop[_currentIndex];
                    }
                    if (colorsBottom.Length > value)
                    {
                        gradient.colorBottom = colorsBottom[_currentIndex];
                    }
                }
                else
                {
                    Debug.LogError("No Component UIColorGradient find!");
                }

            }
        }


        public void SetColorByIndex(int index)
        {
            currentIndex = index;
        }

        [ContextMenu("AutoChange")]
        public void AutoSwitchColor()
        {
            var length = colorsLeft.Length;
            if (gradient.direction == UIColorGradient.GradientDirection.Vertical)
            {
                length = colorsTop.Length;
            }

            // The wrap length comes from colorsLeft: with 3 left colors, index 2 goes back to 0;
            // with one or none, the index is set to 0.
            if (colorsLeft.Length > 1)
                currentIndex = (currentIndex + 1) % colorsLeft.Length;
            else
                currentIndex = 0;
        }
    }
}
