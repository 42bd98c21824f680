/*
 * Blends the color of a Graphic on the tween's object from its color when Go runs to a target
 * color, white by default.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UAnimation
{
    public class GraphicColorTo : IAction
    {
        private Color _toColor = Color.white;

        private Graphic _graphic;

        private Color _fromColor;

        public GraphicColorTo()
        {
        }

        public Graphic graphic
        {
            get
            {
                if (_graphic == null)
                {
                    _graphic = tween.GetComponent<Graphic>();
                }

                return _graphic;
            }
        }

        public void To(Color color)
        {
            _toColor = color;
        }

        internal override void Go()
        {
            _fromColor = graphic.color;
        }

        internal override void Update(float t)
        {
            // Reads the field directly and relies on Go having filled it through the graphic
            // property; the blend is unclamped, so t above 1 goes past the target.
            _graphic.color = Color.LerpUnclamped(_fromColor, _toColor, t);
        }
    }
}
