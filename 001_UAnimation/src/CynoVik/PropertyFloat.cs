/*
 * Specializes the generic value property for floats: values are shown through a custom numeric
 * format, so 3.5 displays as "03.50" with the default "00.00", and each change is forwarded to a
 * serialized UnityEvent for listeners set in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CynoVik
{

    public class PropertyFloat:PropertyValue<float>
    {
        [SerializeField]
        string _format = "00.00";

        [Serializable]
        public class ValueChangedEvent:UnityEvent<float>{}
        [SerializeField]
        ValueChangedEvent _onValueChanged;

        public override string FormatValueString(float value)
        {
            return value.ToString(_format);
        }
        protected override void OnValueChanged(float value)
        {
            if(_onValueChanged!=null)
            {
                _onValueChanged.Invoke(value);
            }
        }
    }
}
