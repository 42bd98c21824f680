/*
 * Component that moves its target by delta, relative to the target's local position when the tween
 * starts.
 */
using UnityEngine;

namespace UAnimation
{
	[AddComponentMenu("Tween/TweenMove")]
	public class TweenMove : TweenBase
	{
		public Vector3 delta;

		public TweenMove()
		{
		}
		
		public override void Play()
		{
			Tween.Make(this.availableTarget)
					.Duration(time)
					.Ease(this.availableEaseFunc)
					.IgnoreSystemTimeScale(ignoreTimeScale)
					.Move(delta)
					.Go(onComplete);
		}
	}
}
