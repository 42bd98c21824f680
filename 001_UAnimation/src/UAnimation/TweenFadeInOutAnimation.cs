/*
 * Performs the same alpha fade through AlphaTo with the asset's timing, mode and ease, and passes
 * onComplete to Go so a completion handler can run.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/FadeInOut")]
	public class TweenFadeInOutAnimation : TweenAnimationBase
	{
		public float fromAlpha;

		public float toAlpha;

		public TweenFadeInOutAnimation()
		{
		}

		public override void Play(GameObject go)
		{
			// 只设置一次，目的是只有当播放动画的时候才会创建动画对象
			TweenExt.AlphaTo(Tween.Make(go), fromAlpha, toAlpha)
				.Delay(delay)
				.Duration(duration)
				.Mode(tweenMode)
				.IgnoreSystemTimeScale(ignoreTimeScale)
				.Ease(ease.func)
				.Go(onComplete);
		}
	}
}
