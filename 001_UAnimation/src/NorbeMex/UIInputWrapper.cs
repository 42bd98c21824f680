/*
 * Wraps the InputField on the same object, exposing its text and removing every listener from its
 * value-changed and end-edit events when the wrapper is destroyed.
 */
using UnityEngine.UI;
using UnityEngine;

namespace NorbeMex
{
    [RequireComponent(typeof(InputField))]
    public class UIInputWrapper : MonoBehaviour
    {
        private InputField _inputField;
        public InputField field
        {
            get
            {
                // Cached on first use so later accesses skip GetComponent.
                if (_inputField == null)
                    _inputField = GetComponent<InputField>();

                return _inputField;
            }
        }

        public string text
        {
            get
            {
                return this.field.text;
            }
            set
            {
                this.field.text = value;
            }
        }

        void OnDestroy()
        {
            if(field != null)
            {
                field.onValueChanged.RemoveAllListeners();
                field.onEndEdit.RemoveAllListeners();
            }
        }
    }
}
