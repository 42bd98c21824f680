/*
 * Combines a Button and a UIPointerTouch into one component that exposes press, release and click
 * hooks. Awake forwards the touch component's down and up callbacks to the onDown and onUp
 * UnityEvents, and adds one click listener that calls whatever single action SetClickEvent last
 * stored. buttonEnabled keeps the Button and the touch component enabled together and notifies
 * eventOnEnableChange listeners, such as the grey effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

//罕见可以使用的按钮模板，不建议全按钮使用
namespace NorbeMex
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(UIPointerTouch))]
	[AddComponentMenu("NorbeMex/UICommonButton")]
    [System.Obsolete]
    public class UICommonButton:MonoBehaviour
    {
        public UnityEvent onDown;
        public UnityEvent onUp;

        UnityAction _action;

        public Action<bool> eventOnEnableChange;

        void Awake()
        {

            pointerTouch.onDown+=(obj) =>
            {
                onDown.Invoke();
            };

            pointerTouch.onUp+=(obj) =>
            {
                onUp.Invoke();
            };

            // Only this one listener is registered here. SetClickEvent swaps the stored action
            // rather than adding listeners, while AddClickEvent adds further ones.
            button.onClick.AddListener(() => 
            { 

                if(_action!=null)
                    _action.Invoke(); 
            });

        }

        public UnityEvent onClick
        {
            get{return button.onClick;}
        }

        public void NotifyUp(PointerEventData eventData)
        {
            pointerTouch.NotifyUp(eventData);
        }

        private Button _button;
        private Button button
        {
            get{
                if(_button==null)
                    _button=GetComponent<Button>(); 
                return _button;
            }
        }

        private UIPointerTouch _pointerTouch;
        private UIPointerTouch pointerTouch
        {
            get
            {
                if (_pointerTouch == null)
                    _pointerTouch = GetComponent<UIPointerTouch>();
                return _pointerTouch;
            }
        }

        public bool buttonEnabled
        {
            get{
                return button.interactable;
            }
            set{
                button.interactable=value;
                pointerTouch.isTouchAble=value;

                if(eventOnEnableChange!=null)
                    eventOnEnableChange(value);
            }
        }

        /// <summary>
        /// Replaces the previous action; passing null leaves the click listener doing nothing.
        /// </summary>
        public void SetClickEvent(UnityAction action)
        {
            _action = action;
        }

        public void AddClickEvent(UnityAction action)
        {
            button.onClick.AddListener(action);
        }

        /// <summary>
        /// Clears all listeners, including any added through onClick or AddClickEvent by other
        /// code, and drops the stored action.
        /// </summary>
        void OnDestroy()
        {
            button.onClick.RemoveAllListeners();
            onDown.RemoveAllListeners();
            onUp.RemoveAllListeners();
            _action=null;
        }
    }
}
