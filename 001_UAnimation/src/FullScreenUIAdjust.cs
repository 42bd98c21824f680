/*
 * Insets a full-screen RectTransform by left, right and bottom margins when enabled. The margins
 * come from a shared setting asset if one is assigned, and from this component's own fields
 * otherwise.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class FullScreenUIAdjust : MonoBehaviour
{
	[SerializeField] FullScreenUISetting _overrideSetting;
	/// <summary>
	/// FormerlySerializedAs keeps the values saved under the old field names.
	/// </summary>
	[SerializeField, FormerlySerializedAs("leftSpace")] float _leftMargin = 104;
	[SerializeField, FormerlySerializedAs("rightSpace")] float _rightMargin = 104;
	[SerializeField, FormerlySerializedAs("bottomSpace")] float _bottomMargin = 76;

	public float leftMargin
	{
		get
		{
			if (_overrideSetting != null)
				return _overrideSetting.leftMargin;
			return _leftMargin;
		}
	}
	
	public float rightMargin
	{
		get
		{
			if (_overrideSetting != null)
				return _overrideSetting.rightMargin;
			return _rightMargin;
		}
	}

	public float bottomMargin
	{
		get
		{
			if (_overrideSetting != null)
				return _overrideSetting.bottomMargin;
			return _bottomMargin;
		}
	}

	void OnEnable()
	{
		if (IsFullScreen)
		{
			var rt = transform as RectTransform;
			rt.offsetMin = new Vector2(leftMargin, bottomMargin);
			// offsetMax is measured from the top-right corner, so the right margin is negated to
			// pull the edge inward, and the top stays flush at 0. For example, margins of 104, 104
			// and 76 give offsetMin (104, 76) and offsetMax (-104, 0).
			rt.offsetMax = new Vector2(-rightMargin, 0);
		}
	}

	public static bool IsFullScreen
	{
		get { return false; }
	}
}
