/*
 * Makes a button squash or swell while pressed. On pointer down it tweens the target's scale to
 * scaleDown. On pointer up it cancels any press tween that is still running and tweens back to
 * scaleUp. Both listeners are registered once in Awake, through a DownUpEventTrigger that is found
 * on the object or added to it. OnDisable destroys live tweens and snaps the target to scaleUp, so
 * a disabled button is not left mid-animation. With the defaults, the press enlarges the target to
 * 1.1 and the release returns it to 1.0 over 0.1 seconds.
 */
using UAnimation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace NorbeMex
{
    [RequireComponent(typeof(Button))]
    public class TweenScaleButton : MonoBehaviour
    {
        public GameObject target;
        public Vector2 scaleDown = new Vector2(1.1f, 1.1f);
        public Vector2 scaleUp = new Vector2(1.0f, 1.0f);
        public float duration = 0.1f;
        public EaseFuncSelector easeDown = new EaseFuncSelector();
        public EaseFuncSelector easeUp = new EaseFuncSelector();

        private Tween _downTween = null;
        private Tween _upTween = null;

        void Awake()
        {
            // Without an assigned target, the button scales itself.
            if (target == null)
                target = gameObject;

            eventTrigger.onDown.AddListener((BaseEventData arg0) =>
            {
                _downTween = Tween.Make(target).ScaleTo(scaleDown).Ease(easeDown.func).Duration(duration).Go();
            });

            eventTrigger.onUp.AddListener((BaseEventData arg0) =>
            {
                // The press tween is destroyed first so it cannot keep writing scale while the
                // release tween runs.
                if (_downTween != null && !_downTween.destroyed)
                {
                    _downTween.Destroy();
                }

                _upTween = Tween.Make(target).ScaleTo(scaleUp).Ease(easeUp.func).Duration(duration).Go();
            });
        }

        DownUpEventTrigger _eventTrigger = null;
        /// <summary>
        /// Looks up the trigger on first access and caches it, adding one when the object has none,
        /// so the button works without manual setup.
        /// </summary>
        DownUpEventTrigger eventTrigger
        {
            get
            {
                if (_eventTrigger == null)
                {
                    _eventTrigger = GetComponent<DownUpEventTrigger>();
                    if (_eventTrigger == null)
                    {
                        _eventTrigger = gameObject.AddComponent<DownUpEventTrigger>();
                    }
                }
                return _eventTrigger;
            }
        }

        void OnDisable()
        {
            if (_downTween != null && !_downTween.destroyed)
            {
                _downTween.Destroy();
                // Both branches snap to scaleUp, the resting scale, whichever tween was
                // interrupted.
                target.transform.localScale = scaleUp;
            }
            if (_upTween != null && !_upTween.destroyed)
            {
                _upTween.Destroy();
                target.transform.localScale = scaleUp;
            }
        }
    }
}
