/*
 * Stores one set of left, right and bottom margins as an asset, so that several FullScreenUIAdjust
 * components can share them through their override field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "FullScreenUISetting")]
public class FullScreenUISetting : ScriptableObject
{
	[SerializeField] float _leftMargin = 104;
	[SerializeField] float _rightMargin = 104;
	[SerializeField] float _bottomMargin = 76;

	public float leftMargin {  get { return _leftMargin; } }
	public float rightMargin { get { return _rightMargin; } }
	public float bottomMargin { get { return _bottomMargin; } }
}
