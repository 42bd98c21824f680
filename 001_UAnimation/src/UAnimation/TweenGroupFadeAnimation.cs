/*
 * Fades a CanvasGroup through GroupAlphaTo, which sets the group to fromAlpha as soon as Play
 * runs; timing, mode and ease come from the asset.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/GroupFade")]
	public class TweenGroupFadeAnimation : TweenAnimationBase
	{
		public float fromAlpha;

		public float toAlpha;

		public TweenGroupFadeAnimation()
		{
		}

		public override void Play(GameObject go)
		{
			// 只设置一次，目的是只有当播放动画的时候才会创建动画对象
			TweenExt.GroupAlphaTo(Tween.Make(go)
						.Duration(duration)
						.IgnoreSystemTimeScale(ignoreTimeScale)
						.Delay(delay),
					fromAlpha, toAlpha)
				.Mode(tweenMode)
				.Ease(ease.func)
				.Go(onComplete);
		}
	}
}
