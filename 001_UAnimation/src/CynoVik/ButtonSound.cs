/*
 * Plays a sound through the shared SoundPlayer whenever the attached button is clicked. The click
 * listener is added in Start. At click time, an empty sound name only logs a warning. Otherwise
 * the static overrideFunc, if set, picks the sound name from the button instead of the serialized
 * name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CynoVik
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Button))]
    public class ButtonSound : MonoBehaviour
    {
        [SerializeField]
        private string _soundName;

        /// <summary>
        /// Shared by every ButtonSound. It is consulted only when the instance's own sound name is
        /// non-empty.
        /// </summary>
        public static Func<Button, string> overrideFunc;

        // Use this for initialization
        void Start()
        {
            var btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() =>
                {
                    if (!soundName.Equals(string.Empty))
                    {
                        if (overrideFunc != null) {
                            SoundPlayer.Instance.PlaySoundByName(overrideFunc(btn));
                        }
                        else {
                            SoundPlayer.Instance.PlaySoundByName(_soundName);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("sound name is empty!" + transform.parent.name + "/" + name);
                    }


                });
            }
            else
            {
                Debug.LogWarning("Button Sound cannot find Button:" + name);
            }
        }

        public string soundName {
            get { return _soundName; }
            set { _soundName = value; }
        }
    }
}
