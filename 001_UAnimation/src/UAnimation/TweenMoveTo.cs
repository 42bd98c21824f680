/*
 * Component that moves its target to position, a local position unless the tween's matrix is
 * enabled, starting wherever the target is at Go; position defaults to (1,1,1).
 */
using UnityEngine;

namespace UAnimation
{
	/// <summary>
	/// 挂点Tween封装
	/// 移动到绝对坐标
	/// </summary>
	[AddComponentMenu("Tween/TweenMoveTo")]
	public class TweenMoveTo : TweenBase
	{
		[Tooltip("目标位置")]
		public Vector3 position = Vector3.one;

		public TweenMoveTo()
		{
		}

		public override void Play()
		{
			Tween.Make(this.availableTarget)
					.Duration(this.time)
					.Ease(this.availableEaseFunc)
					.IgnoreSystemTimeScale(ignoreTimeScale)
					.MoveTo(this.position)
					.Go(onComplete);
		}
	}
}
