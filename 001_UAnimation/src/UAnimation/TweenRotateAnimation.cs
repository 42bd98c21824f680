/*
 * Rotation animation defined as an asset. Play snaps the local rotation to the from Euler angles,
 * then tweens toward to with the inherited timing, mode and ease, and calls onComplete.
 */
using UnityEngine;
using UAnimation;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/Rotate")]
	public class TweenRotateAnimation : TweenAnimationBase {

		public Vector3 from;
		public Vector3 to;

		public override void Play(GameObject go)
		{
			go.transform.localRotation = Quaternion.Euler(from);
			Tween.Make(go)
				.Duration(duration).Delay(delay)
				.RotateTo(to)
				.IgnoreSystemTimeScale(ignoreTimeScale)
				.Mode(tweenMode).Ease(ease.func).Go(onComplete);
		}
	}
}
