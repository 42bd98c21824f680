/*
 * Forwards begin-drag, drag and end-drag callbacks to one handler each, set through the Set*Event
 * methods; every callback is ignored while isTouchAble is false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NorbeMex
{
    public class UIDragTouch : MonoBehaviour, UIDragInterface
    {
		private Action<PointerEventData> _delegateOnDrag;
		private Action<PointerEventData> _delegateOnBeginDrag;
		private Action<PointerEventData> _delegateOnEndDrag;

		public bool isTouchAble = true;

		/// <summary>
		/// Dropping the handlers on destroy releases whatever their closures capture.
		/// </summary>
		private void OnDestroy()
		{
			_delegateOnDrag = null;
			_delegateOnBeginDrag = null;
			_delegateOnEndDrag = null;
		}

		/// <summary>
		/// Each setter replaces any earlier handler; the parameterless overload wraps the action so
		/// the event data is dropped, and a null action becomes a wrapper that does nothing.
		/// </summary>
		public void SetDragEvent(Action onDrag) {
			_delegateOnDrag = (eventData) => {
				if (onDrag != null) onDrag();
			};
		}

		public void SetDragEvent(Action<PointerEventData> onDrag)
		{
			_delegateOnDrag = (eventData) =>
			{
				if (onDrag != null) onDrag(eventData);
			};
		}

		public void OnDrag(PointerEventData eventData) {
			if (!isTouchAble) return;

			if (_delegateOnDrag != null) {
				_delegateOnDrag(eventData);
			}
        }

		public void SetBeginDragEvent(Action onBeginDrag) {
			_delegateOnBeginDrag = (eventData) => {
				if (onBeginDrag != null) onBeginDrag();
			};
		}

		public void SetBeginDragEvent(Action<PointerEventData> onBeginDrag)
		{
			_delegateOnBeginDrag = (eventData) =>
			{
				if (onBeginDrag != null) onBeginDrag(eventData);
			};
		}

		public void OnBeginDrag(PointerEventData eventData) {
			if (!isTouchAble) return;

			if (_delegateOnBeginDrag != null) {
				_delegateOnBeginDrag(eventData);
			}
		}

		public void SetEndDragEvent(Action onEndDrag) {
			_delegateOnEndDrag = (eventData) => {
				if (onEndDrag != null) onEndDrag();
			};
		}

		public void SetEndDragEvent(Action<PointerEventData> onEndDrag)
		{
			_delegateOnEndDrag = (eventData) =>
			{
				if (onEndDrag != null) onEndDrag(eventData);
			};
		}

		public void OnEndDrag(PointerEventData eventData) {
			if (!isTouchAble) return;

			if (_delegateOnEndDrag != null) {
				_delegateOnEndDrag(eventData);
			}
        }
    }
}
