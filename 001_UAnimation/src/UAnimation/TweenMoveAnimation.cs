/*
 * Asset that moves an object between two local positions, each either absolute or relative to the
 * object's local position when Play runs.
 */
using UnityEngine;

namespace UAnimation
{
	[CreateAssetMenu(menuName = "Animations/Move")]
	public class TweenMoveAnimation : TweenAnimationBase
	{
		public Vector3 from;
		public Vector3 to;

		public RelativeMode fromMode = RelativeMode.Absoultely;

		public RelativeMode toMode = RelativeMode.Absoultely;

		public TweenMoveAnimation()
		{
		}

		public override void Play(GameObject go)
		{
			// 计算位置
			var fromPos = Vector3.zero;
			var toPos = Vector3.zero;

			// Relative mode is resolved at Play, not at Go: an object at (0,5,0) with from set to
			// (1,0,0) starts at (1,5,0).
			if (fromMode == RelativeMode.Relative)
			{
				fromPos = go.transform.localPosition + from;
			}
			else if (fromMode == RelativeMode.Absoultely)
			{
				fromPos = from;
			}

			if (toMode == RelativeMode.Relative)
			{
				toPos = go.transform.localPosition + to;
			}
			else if (toMode == RelativeMode.Absoultely)
			{
				toPos = to;
			}

			TweenExt.MoveTo(Tween.Make(go)
						.Duration(duration)
						.Delay(delay)
						.IgnoreSystemTimeScale(ignoreTimeScale)
						.Ease(ease.func),
					fromPos, toPos)
				.Go(onComplete);
		}
	}
}
