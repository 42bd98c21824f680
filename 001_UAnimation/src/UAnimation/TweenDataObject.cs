/*
 * Asset holding one TweenSerialized, which can be created from the asset menu.
 */
using UnityEngine;

namespace UAnimation
{
	/// <summary>
	/// 数据只保存和动画相关的数据，与实际的动画Asset无关，与运行时的数据状态无关
	/// 存储的动画应该是可复用的
	/// </summary>
	[CreateAssetMenu(menuName = "TweenData")]
	public class TweenDataObject : ScriptableObject
	{
		public TweenSerialized tweenData = new TweenSerialized();
	}
}
