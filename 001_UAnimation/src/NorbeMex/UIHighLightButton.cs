/*
 * Replaces a button's built-in transition with a glow effect. Pointer down turns on the glow of a
 * UIEffectGroup on target (or on this object), and pointer up or losing selection turns it off. A
 * DownUpEventTrigger is found or added to supply the pointer events, and the effect group is added
 * to the target if missing. Pointer events are ignored while the button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace NorbeMex
{
    [RequireComponent(typeof(Button))]
    public class UIHighLightButton : MonoBehaviour,IDeselectHandler
    {
        /// <summary>
        /// Object that carries the UIEffectGroup. If left unset, it becomes this GameObject on the
        /// first use of effect.
        /// </summary>
        public GameObject target;

        private Button _button;
        private UIEffectGroup _effect;
        private DownUpEventTrigger _eventTrigger;

        void Reset()
        {
            if(effect!=null)
                effect.enableGrey = false;

            button.transition = Selectable.Transition.None;
        }

        /// <summary>
        /// Looks the component up on every read and adds one when it is missing, so merely reading
        /// effect can create it.
        /// </summary>
        public UIEffectGroup effect
        {
            get
            {
                if (target == null) target = this.gameObject;

                if (target.GetComponent<UIEffectGroup>() == null){
                    _effect = target.AddComponent<UIEffectGroup>();
                    
                }
                else{
                    _effect = target.GetComponent<UIEffectGroup>();
                }
                return _effect;
            }
        }

        private Button button {
            get {
                if (_button == null) {
                    _button = GetComponent<Button> ();
                }

                return _button;
            }
        }

        public void OnDeselect(BaseEventData data)
        {
            // Turns the glow off without checking interactable.
            effect.enableGlow = false;
        }

        void Awake()
        {
            // 禁止原先button的表现
            GetComponent<Button>().transition = Selectable.Transition.None;

            // 绑定按钮的特效
            eventTrigger.onDown.AddListener((data) =>
            {
                if (button.interactable) {
                    effect.enableGlow = true;
                }
            });
            eventTrigger.onUp.AddListener((data) =>
            {
                if (button.interactable) {
                    effect.enableGlow = false;
                }
            });
        }

        private DownUpEventTrigger eventTrigger {
            get {
                if (_eventTrigger == null) {
                    _eventTrigger = GetComponent<DownUpEventTrigger>();
                    if (_eventTrigger == null) {
                        _eventTrigger = gameObject.AddComponent<DownUpEventTrigger>();
                    }
                }

                return _eventTrigger;
            }
        }
    }
}
