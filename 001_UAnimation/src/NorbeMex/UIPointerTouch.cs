/*
 * Forwards click, down and up pointer events to public actions, all ignored while isTouchAble is
 * false; _isDown records a press not yet released.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NorbeMex
{
    [Obsolete]
    public class UIPointerTouch : MonoBehaviour, UIPointerInterface
    {
		private bool _isDown;
		public Action<PointerEventData> onClick;
		public Action<PointerEventData> onDown;
		public Action<PointerEventData> onUp;

		public bool isTouchAble = true;

		public void OnPointerClick(PointerEventData eventData) {
			if (!isTouchAble) return;

			if (onClick != null) onClick(eventData);
        }

		public void OnPointerDown(PointerEventData eventData) {
			if (!isTouchAble) return;

			_isDown = true;
			if (onDown != null) onDown(eventData);
        }

		public void OnPointerUp(PointerEventData eventData) {
			if (!isTouchAble) return;

			_isDown = false;
			if (onUp != null) onUp(eventData);
        }

		/// <summary>
		/// Lets outside code force a release: onUp fires only while a press is pending, and
		/// clearing _isDown stops a second up for the same press. It ignores isTouchAble.
		/// </summary>
		public void NotifyUp(PointerEventData eventData) {
			if (!_isDown) return;

			_isDown = false;
			if (onUp != null) onUp(eventData);
		}

		private void OnDestroy()
		{
			onClick = null;
			onDown = null;
			onUp = null;
		}
	}
}
