/*
 * Scale animation defined as an asset. It tweens from one scale to another with the inherited
 * duration, delay, time-scale flag and ease, and sets no tween mode.
 */
using UnityEngine;
using UAnimation;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/Scale")]
	public class TweenScaleAnimation : TweenAnimationBase {

		public Vector3 from;
		public Vector3 to;

		public override void Play(GameObject go)
		{
			Tween.Make(go).ScaleTo(from,to).Duration(duration).Delay(delay)
	            .IgnoreSystemTimeScale(ignoreTimeScale)
				.Ease(ease.func).Go(onComplete);
		}
	}
}
