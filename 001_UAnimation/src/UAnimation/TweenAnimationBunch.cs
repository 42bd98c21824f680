using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UAnimation
{
	[Obsolete]
	[Serializable]
	public class TweenAnimationBunch
	{
		[SerializeField]
		private List<TweenAnimationBase> _animations = new List<TweenAnimationBase>();

		public UnityEvent onComplete;


		public TweenAnimationBunch()
		{
		}

		/// <summary>
		/// Plays every animation together and attaches onComplete to the one that ends last.
		/// </summary>
		public void Play(GameObject go)
		{
			// find the large durition animation, and set on complete event
			TweenAnimationBase findLargeDurationAnimation = null;
			float maxStampTime = 0;
			for (var i = 0; i < _animations.Count; i++)
			{
				// Because of >=, on a tie the later one in the list wins; with an empty list
				// nothing is attached.
				if (_animations[i].delay + _animations[i].duration >= maxStampTime)
				{
					maxStampTime = _animations[i].delay + _animations[i].duration;
					findLargeDurationAnimation = _animations[i];
				}
			}

			Action assetOnComplete = null;
			if (findLargeDurationAnimation != null && onComplete != null)
			{
				// The shared asset carries this bunch's callback only while it starts playing; its
				// own onComplete is put back afterwards.
				assetOnComplete = findLargeDurationAnimation.onComplete;
				findLargeDurationAnimation.onComplete = () => { onComplete.Invoke(); };
			}

			for (var i = 0; i < _animations.Count; i++)
			{
				_animations[i].Play(go);
			}

			if (findLargeDurationAnimation != null && onComplete != null)
			{
				findLargeDurationAnimation.onComplete = assetOnComplete;
			}
		}
	}
}
