/*
 * Component base for tweens set up in the Inspector; subclasses build and start a tween in Play,
 * using the resolved target and ease.
 */
using System;
using UnityEngine;

namespace UAnimation
{
	[System.Obsolete]
	public class TweenBase : MonoBehaviour
	{
		[Tooltip("动画持续时间")]
		public float time = 0.5f;

		[Tooltip("动画速度曲线")]
		public EaseFuncSelector ease = new EaseFuncSelector();

		[Tooltip("动画作用的目标物体，如果不设置，则默认为脚本绑定的物体")]
		public GameObject target = null;

		public bool ignoreTimeScale;
		public Action onComplete;


		public virtual void Play()
		{
		}

		/// <summary>
		/// Falls back to this component's own object when no target is set.
		/// </summary>
		public GameObject availableTarget
		{
			get
			{
				if (target == null)
				{
					return this.gameObject;
				}

				return target;
			}
		}

		public Tween.EaseFunction availableEaseFunc => ease.func;
	}
}
