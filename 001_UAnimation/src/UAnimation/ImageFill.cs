/*
 * Animates an Image's fillAmount from a start value, 0 unless From is called, to an end value, 1
 * by default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UAnimation
{
    /// <summary>
    /// image fill 过程
    /// </summary>
    public class ImageFill : IAction
    {
        private Image _image;
        private float _from;
        private float _to = 1;

        private Image image
        {
            get
            {
                if (_image == null) _image = tween.GetComponent<Image>();
                return _image;
            }
        }

        public ImageFill()
        {
        }

        public ImageFill From(float value)
        {
            _from = value;
            // The fill is set immediately, so the image shows the start value before Go runs.
            image.fillAmount = value;
            return this;
        }

        public ImageFill To(float value)
        {
            _to = value;
            return this;
        }

        internal override void Update(float t)
        {
            // Mathf.Lerp clamps t to the range 0 to 1, so an overshooting ease stops at the end
            // value.
            image.fillAmount = Mathf.Lerp(_from, _to, t);
        }
    }
}
