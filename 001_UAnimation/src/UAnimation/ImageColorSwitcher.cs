/*
 * Tweens the Image on availableTarget between two preset colors, using the ease and duration from
 * the TweenBase fields, and sets the starting color in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UAnimation
{
    public class ImageColorSwitcher : TweenBase
    {
        public Color originalColor = Color.white;
        public Color targetColor = Color.gray;

        #region MonoBehaviour

        void Awake()
        {
            // Throws if availableTarget has no Image.
            availableTarget.GetComponent<Image>().color = originalColor;
        }
        #endregion

        #region axis

        public void ChangeColorTo(Color c)
        {
            Tween.Make(availableTarget).GraphicColorTo(c).Ease(availableEaseFunc).Duration(time).Go();
        }

        public void ToOriginalColor()
        {
            ChangeColorTo(originalColor);
        }

        public void ToTargetColor()
        {
            ChangeColorTo(targetColor);
        }
        #endregion
    }
}
