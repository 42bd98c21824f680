/*
 * Base asset holding duration, delay, ease, mode and time-scale settings; subclasses override Play
 * to start a tween on an object.
 */
using System;
using UnityEngine;

namespace UAnimation
{
	[Obsolete]
	public class TweenAnimationBase : ScriptableObject
	{
		[Range(0, 10)]
		public float duration = 1;
		public float delay;
		public EaseFuncSelector ease;
		public TweenMode tweenMode;
		public bool ignoreTimeScale;
		public Action onComplete;

		public TweenAnimationBase()
		{
		}

		public virtual void Play(GameObject go)
		{
		}
	}
}
