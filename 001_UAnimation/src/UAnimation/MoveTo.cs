/*
 * Moves a transform's local position between a start point and an end point. Each point can be
 * given as a vector, a single axis, or another object's world position. Go converts both into
 * local space: objects through the parent's world-to-local matrix, and plain vectors through the
 * tween's matrix when enableMatrix is set. An unset start becomes the current local position, and
 * Update lerps between the two points.
 */
using UnityEngine;


namespace UAnimation
{
	public class MoveTo : IAction
	{
		private Vector3 _fromPos;

		private Vector3 _toPos;

		private Transform _toObject;

		private Transform _fromObject;

		private bool _fromCurrent = true;


		public MoveTo()
		{
		}

		public MoveTo From(Vector3 fromPos)
		{
			_fromPos = fromPos;
			_fromCurrent = false;
			return this;
		}

		public MoveTo To(Vector3 targetPos)
		{
			_toPos = targetPos;
			return this;
		}


		/// <summary>
		/// The other two axes are copied from the local position at the moment ToX is called, not
		/// when Go runs; the same holds for FromX, ToY and FromY.
		/// </summary>
		public MoveTo ToX(float x)
		{
			var pos = tween.transform.localPosition;
			_toPos = new Vector3(x, pos.y, pos.z);
			return this;
		}

		public MoveTo FromX(float x)
		{
			var pos = tween.transform.localPosition;
			From(new Vector3(x, pos.y, pos.z));
			return this;
		}

		public MoveTo ToY(float y)
		{
			var pos = tween.transform.localPosition;
			_toPos = new Vector3(pos.x, y, pos.z);
			return this;
		}

		public MoveTo FromY(float y)
		{
			var pos = tween.transform.localPosition;
			From(new Vector3(pos.x, y, pos.z));
			return this;
		}

		public MoveTo ToObject(Transform target)
		{
			_toObject = target;
			return this;
		}

		public MoveTo FromObject(Transform obj)
		{
			_fromObject = obj;
			_fromCurrent = false;
			return this;
		}

		/// <summary>
		/// Returns identity for a root object, whose local space is world space.
		/// </summary>
		private Matrix4x4 worldToLocalMatrix
		{
			get
			{
				if (this.tween.transform.parent == null)
				{
					return Matrix4x4.identity;
				}

				return this.tween.transform.parent.worldToLocalMatrix;
			}
		}

		private void CalculateFromPosition()
		{
			if (_fromCurrent)
			{
				_fromPos = tween.transform.localPosition;
			}
			else
			{
				// A FromObject transform takes priority over a vector passed to From.
				if (_fromObject)
				{
					_fromPos = worldToLocalMatrix.MultiplyPoint3x4(_fromObject.position);
				}
				else
				{
					if (this.tween.enableMatrix)
					{
						_fromPos = this.tween.matrix.MultiplyPoint3x4(_fromPos);
					}
				}
			}
		}

		internal override void Go()
		{
			CalculateFromPosition();

			if (_toObject)
			{
				_toPos = worldToLocalMatrix.MultiplyPoint3x4(_toObject.position);
			}
			else
			{
				if (this.tween.enableMatrix)
				{
					_toPos = this.tween.matrix.MultiplyPoint3x4(_toPos);
				}
			}
		}

		internal override void Update(float t)
		{
			var targetTransform = tween.transform;

			var totalPos = _fromPos + (_toPos - _fromPos) * t;

			targetTransform.localPosition = totalPos;
		}
	}
}
