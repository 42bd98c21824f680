/*
 * Sets the Text's color from a serialized palette by index, and can step through the palette in a
 * loop.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NorbeMex
{
    public class UITextColorSwitcher : MonoBehaviour {
        private int _currentIndex;
        [SerializeField]
        private Color[] _colors = new Color[2];

        public int currentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                // The index is stored before the lookup, so it is kept even when no Text is found.
                _currentIndex = value;
                if (GetComponent<UnityEngine.UI.Text>() != null)
                    GetComponent<UnityEngine.UI.Text>().color = _colors[_currentIndex];
                else
                    Debug.LogError("No Component Text find!");
                
            }
        }


        public void SetColorByIndex(int index)
        {
            currentIndex = index;
        }

        [ContextMenu("AutoChange")]
        public void AutoSwitchColor()
        {
            // Steps to the next color and wraps around: with 3 colors, index 2 goes to 0; with
            // fewer than two colors, the index is set to 0.
            if (_colors.Length > 1)
                currentIndex = (currentIndex + 1) % _colors.Length;
            else
                currentIndex = 0;

        }
    }
}
