/*
 * Component that tweens its target's Graphic color to targetColor over time seconds with the
 * chosen ease, passing onComplete to Go.
 */
using UnityEngine;

namespace UAnimation
{
	[AddComponentMenu("Tween/TweenImageColorTo")]
	public class TweenImageColorTo : TweenBase
	{
		public Color targetColor = Color.white;

		public TweenImageColorTo()
		{
		}
		
		public override void Play()
		{
			Tween.Make(this.availableTarget)
					.GraphicColorTo(targetColor)
					.Ease(this.availableEaseFunc)
					.Duration(time)
					.IgnoreSystemTimeScale(ignoreTimeScale)
					.Go(onComplete);
		}
	}
}
