/*
 * Setting text through this component also resizes the Text's RectTransform to its preferred
 * layout size, clamped per axis between minSize and maxSize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NorbeMex
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    [Obsolete]
    public class UITextSizeFitter : MonoBehaviour
    {
    
        private Text _text;
        public Text uiText {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<Text>();
                }
                return _text;
            }
        }

        public Vector2 maxSize = new Vector2(100, 100);
        public Vector2 minSize = Vector2.zero;

        public string text
        {
            get
            {
                return uiText.text;
            }
             set
            {
                uiText.text = value;
                // The preferred size is read after the text is assigned, so it reflects the new
                // content.
                float width = LayoutUtility.GetPreferredWidth(uiText.rectTransform);
                // Clamped to the range: with minSize.x 0 and maxSize.x 100, a preferred width of
                // 150 becomes 100 and 40 stays 40. The height below is clamped the same way.
                if (width < minSize.x)
                {
                    width = minSize.x;
                }
                else if(width > maxSize.x)
                {
                    width = maxSize.x;
                }

                float height = LayoutUtility.GetPreferredHeight(uiText.rectTransform);
                if (height < minSize.y)
                {
                    height = minSize.y;
                }
                else if(height > maxSize.y)
                {
                    height = maxSize.y;
                }

                uiText.rectTransform.sizeDelta = new Vector2(width, height);
            }
        }
    }
}
