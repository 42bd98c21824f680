/*
 * Asset that fades a graphic's alpha through AlphaTo, applying the asset's delay, duration, mode,
 * time-scale and ease settings before calling Go.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/ColorFade")]
	public class TweenFadeAnimation : TweenAnimationBase
	{
		public float fromAlpha;

		public float toAlpha;

		public TweenFadeAnimation()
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
				.Go();
		}
	}
}
