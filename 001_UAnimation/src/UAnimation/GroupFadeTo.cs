/*
 * Drives a CanvasGroup's alpha from a start value (1 by default) to an end value, adding the
 * component when the object lacks one.
 */
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// 整体透明度设置
    /// </summary>
	public class GroupFadeTo : IAction
    {
		private float _from = 1;

		private float _to;

		private CanvasGroup _group;

		public GroupFadeTo()
		{
		}

		public CanvasGroup group
		{
			get
			{
				if (_group == null)
				{
					_group = tween.GetComponent<CanvasGroup>();
					if (_group == null)
					{
						_group = tween.gameObject.AddComponent<CanvasGroup>();
					}
				}
	
				return _group;
			}
		}

		public GroupFadeTo From(float from)
		{
			// The start alpha is applied here, at setup, rather than in Go, so the object shows it
			// before the tween begins.
			group.alpha = from;
			_from = from;
			return this;
		}

		public GroupFadeTo To(float to)
		{
			_to = to;
			return this;
		}

		internal override void Go()
		{
		}

		internal override void Update(float t)
		{
			group.alpha = _from + (_to - _from) * t;
		}
	}
}
