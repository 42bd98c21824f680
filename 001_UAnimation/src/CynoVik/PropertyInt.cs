/*
 * Holds an int on a UI object, mirrors it into a Text component and raises a UnityEvent whenever
 * it actually changes. All writes funnel through the value setter, which skips equal values,
 * updates the text and invokes the event; AddValue adds a delta and clamps it to the optional
 * bounds before taking that same path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CynoVik
{

    public class PropertyInt:MonoBehaviour
    {
        [SerializeField]
        Text _targetText;

        [Serializable]
        public class ValueChangedEvent:UnityEvent<int>{}
        [SerializeField]
        ValueChangedEvent _onValueChanged;

        [SerializeField]
        int _value;

        [SerializeField]
        bool _enableMin=false;

        [SerializeField]
        int _min;

        [SerializeField]
        bool _enableMax=false;

        [SerializeField]
        int _max;

        public ValueChangedEvent onValueChanged
        {
            get{
                return _onValueChanged;
            }
        }

        /// <summary>
        /// Unity calls this when the component is added or reset in the editor, so the label
        /// defaults to a Text on the same GameObject.
        /// </summary>
        void Reset()
        {
            _targetText =  GetComponent<Text>();
        }

        void Start()
        {
            if(_targetText)
            {
                _targetText.text =  value.ToString();
            }
        }

        public bool enableMax
        {
            get{
                return _enableMax;
            }
            set{
                _enableMax = value;
            }
        }

        public int max
        {
            get{
                return _max;
            }
            set{
                _max = value;
            }
        }

        public int min
        {
            get{
                return _min;
            }
            set{
                _min = value;
            }
        }

        public bool enableMin
        {
            get{
                return _enableMin;
            }
            set{
                _enableMin = value;
            }
        }


        /// <summary>
        /// Only this path honours the bounds; assigning value directly stores it unclamped.
        /// Example: value 8, delta 5, max 10 enabled gives 13, clamped to 10.
        /// </summary>
        public void AddValue(int delta)
        {
            int newValue = _value;
            newValue += delta;
            if(_enableMax && newValue > _max)
            {
                newValue = _max;
            }
            else if(_enableMin && newValue <  _min)
            {
                newValue = _min;
            }
            value = newValue;
        }

        public int value
        {   
            get{return _value;}
            set{
                // Equal writes return early, so listeners hear only about real changes, and
                // AddValue pinned at a bound raises nothing.
                if(_value==value)
                {
                    return;
                }
                _value = value;
                if(_targetText)
                {
                    _targetText.text = value.ToString();
                }
                _onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Drops the runtime listeners and the event reference when the object goes away.
        /// </summary>
        void OnDestroy()
        {
            if(_onValueChanged!=null)
            {
                _onValueChanged.RemoveAllListeners();
                _onValueChanged = null;
            }
        }

    }

}
