/*
 * Interpolates a plain float, unclamped, and passes each step's value to an optional callback;
 * with from 0, to 10 and t 0.3, the callback receives 3.
 */
using System;

namespace UAnimation
{
	public class ValueTo : IAction
	{
		private float _from;

		private float _to = 1;

		private Action<float> _onValueUpdate;


		public ValueTo()
		{
		}

		public void Setup(float from, float to, Action<float> onValueUpdate)
		{
			_from = from;
			_to = to;
			_onValueUpdate = onValueUpdate;
		}
		
		public void FromTo(float from, float to)
		{
			Setup(from, to, null);
		}

		internal override void Update(float t)
		{
			base.Update(t);

			var newValue = _from + t * (_to - _from);
			if (_onValueUpdate != null)
			{
				_onValueUpdate.Invoke(newValue);
			}
		}
	}
}
