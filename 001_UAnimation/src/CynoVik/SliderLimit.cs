using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CynoVik
{
	/// <summary>
	/// Slider with limit for validating value.
	/// </summary>
	[ExecuteInEditMode]
	public class SliderLimit : MonoBehaviour
	{
		public enum MovementType
		{
			/// <summary>
			/// Slider value which limited in min and max
			/// </summary>
			Clamp,
			/// <summary>
			/// Slider value which can move beyond min and max
			/// </summary>
			Unrestricted
		}

		public enum EventType
		{
			/// <summary>
			/// When value exceeded max limit
			/// </summary>
			ExceedMax,
			/// <summary>
			/// When value exceeded min limit
			/// </summary>
			ExceedMin,
			/// <summary>
			/// When left the exceed state
			/// </summary>
			Normal
		}

		[System.Serializable]
		public class SliderLimitEvents : EnumableUnityEvents<EventType>
		{ }

		[SerializeField] MovementType _moveType;
		[SerializeField] float _limitMin;
		[SerializeField] float _limitMax;
		[SerializeField] SliderLimitEvents _events;
		/// <summary>
		/// Tracks whether an exceed event is outstanding, so each crossing fires once rather than
		/// on every change.
		/// </summary>
		bool _overflow;

		/// <summary>
		/// If the slider value lower than the minValue, the value will be limitValue.
		/// </summary>
		public float limitMin
		{
			get
			{
				return _limitMin;
			}
			// Changing a limit revalidates at once, so it may clamp the slider and fire events.
			set
			{
				_limitMin = value;
				ValidValue();
			}
		}

		/// <summary>
		/// If the slider value greater than the maxValue, the value will be limitValue.
		/// </summary>
		public float limitMax
		{
			get
			{
				return _limitMax;
			}
			set
			{
				_limitMax = value;
				ValidValue();
			}
		}

		/// <summary>
		/// Get the value is it between minValue and maxValue.
		/// </summary>
		public float limitedValue
		{
			get
			{
				float val = slider.value;
				// Max is checked first, so when limitMin exceeds limitMax, values above limitMax
				// return limitMax.
				if (val > limitMax)
					return limitMax;
				if (val < limitMin)
					return limitMin;
				return val;
			}
		}

		/// <summary>
		/// Subscribed in Awake and removed in OnDestroy, so changes made while disabled are still
		/// validated.
		/// </summary>
		void Awake()
		{
			slider.onValueChanged.AddListener(this.OnValueChanged);
		}

		void OnDestroy()
		{
			slider.onValueChanged.RemoveListener(this.OnValueChanged);
			_events.Clear();
		}

		void Start()
		{
			// Reports the starting state unconditionally, including Normal, so listeners begin in
			// sync.
			int exceedState = this.CheckOverflow();
			if (exceedState > 0)
			{
				_events.InvokeEvent(EventType.ExceedMax);
				_overflow = true;
			}
			else if (exceedState < 0)
			{
				_events.InvokeEvent(EventType.ExceedMin);
				_overflow = true;
			}
			else
			{
				_events.InvokeEvent(EventType.Normal);
				_overflow = false;
			}
		}

		/// <summary>
		/// Slider component reference.
		/// </summary>
		public Slider slider
		{
			get
			{
				// Looked up on every access. A Slider must sit on the same object.
				return this.GetComponent<Slider>();
			}
		}

		void OnValueChanged(float value)
		{
			this.ValidValue();
		}

		public void AddListener(EventType type, UnityAction action)
		{
			_events.EnsureEntry(type).AddListener(action);
		}

		public void RemoveListener(EventType type, UnityAction action)
		{
			_events.EnsureEntry(type).RemoveListener(action);
		}

		int CheckOverflow()
		{
			int ret = 0;
			float val = slider.value;
			if (val > limitMax)
			{
				val = limitMax;
				ret = 1;
			}
			else if (val < limitMin)
			{
				val = limitMin;
				ret = -1;
			}
			return ret;
		}

		void ValidValue()
		{
			float val = limitedValue;
			int exceedState = CheckOverflow();
			// Writing slider.value re-enters ValidValue through onValueChanged before the flags
			// below change. _overflow is cleared around the write, so the inner call sees an
			// in-range value and fires nothing.
			if (exceedState != 0 && _moveType == MovementType.Clamp)
			{
				bool overflow = _overflow;
				_overflow = false;
				slider.value = val; // event trigger
				_overflow = overflow;
			}
			// Jumping straight from above max to below min fires nothing new. Only a return into
			// range resets _overflow.
			if (exceedState > 0 && !_overflow)
			{
				_overflow = true;
				_events.InvokeEvent( EventType.ExceedMax);
			}
			if (exceedState < 0 && !_overflow)
			{
				_overflow = true;
				_events.InvokeEvent(EventType.ExceedMin);
			}
			if (exceedState == 0 && _overflow)
			{
				_overflow = false;
				_events.InvokeEvent(EventType.Normal);
			}
		}

		/// <summary>
		/// Gets or sets the move type.
		/// </summary>
		public MovementType moveType
		{
			get
			{
				return _moveType;
			}
			set
			{
				this._moveType = value;
				this.ValidValue();
			}
		}
	}
}
