/*
 * Fades the alpha of a MaskableGraphic on the tween's object while keeping its RGB. Go snaps the
 * alpha to the start value, and Update writes the linear blend.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UAnimation
{
	public class Fade : IAction
	{
		private float _from;

		private float _to;


		public Fade()
		{
		}

		public void From(float from)
		{
			_from = from;
		}

		public void To(float to)
		{
			_to = to;
		}

		private void SetAlphaTo(float alpha)
		{
			// The component is looked up on every call; without it, an error naming the object is
			// logged and nothing changes.
			var graphic = tween.transform.GetComponent<MaskableGraphic>();
			if (graphic != null)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
			}
			else
			{
				Debug.LogError("graphic is null:" + tween.gameObject.name);
			}
		}
		

		internal override void Go()
		{
			SetAlphaTo(_from);
		}

		internal override void Update(float t)
		{
			var newAlpha = _from + (_to - _from) * t;
			SetAlphaTo(newAlpha);
		}
	}
}
