/*
 * Generic base for a numeric property component: it keeps a value, renders it into an optional
 * Text through the overridable FormatValueString, and reports changes through the OnValueChanged
 * hook that subclasses implement. Every change passes through the value setter; AddValue does its
 * arithmetic via double and clamps to the optional min and max first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CynoVik
{

    /// <summary>
    /// The constraints let AddValue use Convert for the arithmetic and CompareTo for the bounds.
    /// </summary>
    public class PropertyValue<T>:MonoBehaviour where T:struct,IComparable,IConvertible
    {
        [SerializeField]
        Text _targetText;

        [SerializeField]
        T _value;

        [SerializeField]
        bool _enableMin=false;

        [SerializeField]
        T _min;

        [SerializeField]
        bool _enableMax=false;

        [SerializeField]
        T _max;


        void Reset()
        {
            _targetText =  GetComponent<Text>();
        }
        void Start()
        {
            if(_targetText)
            {
                _targetText.text = FormatValueString(value);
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

        public T max
        {
            get{
                return _max;
            }
            set{
                _max = value;
            }
        }

        public T min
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


        public void AddValue(T delta)
        {
            T newValue = _value;
            // Sums as doubles and converts back to T, so for an int property 7 and 3 become 10.0
            // and then 10; Convert.ChangeType throws when the sum does not fit T.
            newValue = (T)Convert.ChangeType( Convert.ToDouble(newValue) + Convert.ToDouble(delta), typeof(T) );
            // Max is tested first; when both bounds are enabled the min check runs only if the max
            // did not clamp.
            if(_enableMax && newValue.CompareTo(_max)>0 )
            {
                newValue = _max;
            }
            else if(_enableMin && newValue.CompareTo(_min)<0)
            {
                newValue = _min;
            }
            value = newValue;
        }

        public T value
        {   
            get{return _value;}
            set{
                if(_value.Equals(value))
                {
                    return;
                }
                _value = value;
                if(_targetText)
                {
                    _targetText.text = FormatValueString(value);
                }
                OnValueChanged(value);
            }
        }

        protected virtual void OnValueChanged(T value){}

        public virtual string FormatValueString(T value)
        {
            return value.ToString();
        }

    }

}
