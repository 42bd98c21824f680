/*
 * Swaps the required Text's font among a serialized list by index, caching the Text and cycling
 * through the list on demand.
 */
using UnityEngine;
using UnityEngine.UI;


namespace NorbeMex
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class UITextFontSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Font[] _fonts;
        private UnityEngine.UI.Text _text;
        private int _currentIndex;

        public UnityEngine.UI.Text text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<UnityEngine.UI.Text>();
                }
                return _text;
            }
        }

 
        /// <summary>
        /// Setting the index stores it and applies _fonts[value] to the Text at once.
        /// </summary>
        public int currentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                _currentIndex = value;
                if(text != null)
                    text.font = _fonts[value];
                else
                    Debug.LogError("No Text Componnet find!");

            }
        }

        public void SetFontByIndex(int index)
        {
            currentIndex = index;
        }


        [ContextMenu("AutoChange")]
        public void AutoSwitchFont()
        {
            // Cycles forward with wrap-around: with 2 fonts, index 0 goes to 1 and 1 goes back to
            // 0.
            currentIndex = (currentIndex + 1) % _fonts.Length;
        }
    }
}
