/*
 * Fluent shortcuts on Tween: each one fetches an action of a given type with GetAction, configures
 * it, and returns the tween so calls chain.
 */
using System;
using UnityEngine;

namespace UAnimation
{
    public static class TweenExt
    {
        /// <summary>
        /// Only the end is set, so the move starts from the local position at Go.
        /// </summary>
        public static Tween MoveTo(this Tween tween, Vector3 pos)
        {
            tween.GetAction<MoveTo>().To(pos);
            return tween;
        }

        /// <summary>
        /// With both ends given, the start no longer follows the current position.
        /// </summary>
        public static Tween MoveTo(this Tween tween, Vector3 from, Vector3 to)
        {
            tween.GetAction<MoveTo>().From(from).To(to);
            return tween;
        }

        /// <summary>
        /// The start is the local scale at Go.
        /// </summary>
        public static Tween ScaleTo(this Tween tween, Vector3 scale)
        {
            tween.GetAction<ScaleTo>().To(scale);
            return tween;
        }

        public static Tween ScaleTo(this Tween tween, Vector3 from, Vector3 to)
        {
            tween.GetAction<ScaleTo>().From(from).To(to);
            return tween;
        }

        /// <summary>
        /// The start is the local rotation's Euler angles at Go.
        /// </summary>
        public static Tween RotateTo(this Tween tween, Vector3 rotation)
        {
            tween.GetAction<RotateTo>().To(rotation);
            return tween;
        }

        public static Tween RotateTo(this Tween tween, Vector3 from, Vector3 to)
        {
            tween.GetAction<RotateTo>().From(from).To(to);
            return tween;
        }

        public static Tween ValueTo(this Tween tween, float from, float to, Action<float> onValueUpdate)
        {
            tween.GetAction<ValueTo>().Setup(from, to, onValueUpdate);
            return tween;
        }

        /// <summary>
        /// With no callback, the value is computed on each step but reported nowhere.
        /// </summary>
        public static Tween ValueTo(this Tween tween, float from, float to)
        {
            tween.GetAction<ValueTo>().Setup(from, to, null);
            return tween;
        }

        /// <summary>
        /// The delta is added to the local position read at Go, not to the position when this is
        /// called.
        /// </summary>
        public static Tween Move(this Tween tween, Vector3 delta)
        {
            tween.GetAction<Move>().To(delta);
            return tween;
        }

        public static Tween GraphicColorTo(this Tween tween, Color color)
        {
            tween.GetAction<GraphicColorTo>().To(color);
            return tween;
        }

        /// <summary>
        /// From sets the group alpha at once, adding a CanvasGroup if the object needs one.
        /// </summary>
        public static Tween GroupFadeTo(this Tween tween, float from, float to)
        {
            tween.GetAction<GroupFadeTo>().From(from).To(to);
            return tween;
        }

        /// <summary>
        /// Performs the same fade as GroupFadeTo, but through ValueTo and a closure over the group;
        /// the group is found or added and set to the from value now, at setup.
        /// </summary>
        public static Tween GroupAlphaTo(this Tween tween, float from, float to)
        {
            var canvasGroup = tween.gameObject.GetComponent<CanvasGroup>();

            if (canvasGroup == null)
            {
                canvasGroup = tween.gameObject.AddComponent<CanvasGroup>();
            }

            canvasGroup.alpha = from;

            tween.ValueTo(from, to, alpha => { canvasGroup.alpha = alpha; });

            return tween;
        }

        /// <summary>
        /// Fade sets the MaskableGraphic's alpha to the from value at Go and logs an error if the
        /// object has no such component.
        /// </summary>
        public static Tween AlphaTo(this Tween tween, float from, float to)
        {
            var action = tween.GetAction<Fade>();
            action.From(from);
            action.To(to);
            return tween;
        }

        /// <summary>
        /// PathTo's anchor stays at the origin here, so the function's result is used directly as
        /// the local position.
        /// </summary>
        public static Tween PathTo(this Tween tween, Func<float, Vector3> pathFunc)
        {
            tween.GetAction<PathTo>().SetPathFunc(pathFunc);
            return tween;
        }

        public static Tween ImageFill(this Tween tween, float from, float to)
        {
            var action = tween.GetAction<ImageFill>();
            action.From(from);
            action.To(to);
            return tween;
        }

        /// <summary>
        /// Angles are in degrees, and the center is in local position units.
        /// </summary>
        public static Tween Circle(this Tween tween, Vector2 center, float radius, float fromDegree, float toDegree)
        {
            var action = tween.GetAction<Circle>();
            action.SetCenter(center);
            action.SetRadius(radius);
            action.From(fromDegree);
            action.To(toDegree);
            return tween;
        }

        /// <summary>
        /// The restriction stays None, so both axes change.
        /// </summary>
        public static Tween RectSize(this Tween tween, Vector2 toSize)
        {
            tween.GetAction<RectTransformSize>().To(toSize);
            return tween;
        }

        public static Tween AnchorTo(this Tween tween, Vector2 to)
        {
            tween.GetAction<AnchorTo>().To(to);
            return tween;
        }

        /// <summary>
        /// WayPointsMove sets world position, not local position.
        /// </summary>
        public static Tween WayMove(this Tween tween, WayPoints way)
        {
            tween.GetAction<WayPointsMove>().SetWayPoints(way);

            return tween;
        }

        /// <summary>
        /// Each rect is split into position and size, and the two are lerped separately.
        /// </summary>
        public static Tween RawImageUVOffset(this Tween tween, Rect from, Rect to)
        {
            var action = tween.GetAction<RawImageUVOffset>();
            action.From(from.position, from.size);
            action.To(to.position, to.size);
            return tween;
        }
    }
}
