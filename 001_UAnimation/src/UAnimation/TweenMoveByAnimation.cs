/*
 * Asset that moves an object by delta from its local position at Go, using the asset's duration,
 * delay, time-scale and ease.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/MoveBy")]
	public class TweenMoveByAnimation : TweenAnimationBase
	{
		public Vector3 delta;

		public TweenMoveByAnimation()
		{
		}

		public override void Play(GameObject go)
		{
			TweenExt.Move(Tween.Make(go)
						.Duration(duration)
						.Delay(delay)
						.IgnoreSystemTimeScale(ignoreTimeScale)
						.Ease(ease.func),
					delta)
				.Go(onComplete);
		}
	}
}
