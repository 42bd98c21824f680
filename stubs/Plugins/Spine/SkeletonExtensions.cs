// Stand-in for spine-unity's SkeletonExtensions: the skeleton's tint as a UnityEngine Color.
using UnityEngine;

namespace Spine
{
    public static class SkeletonExtensions
    {
        public static Color GetColor(this Skeleton skeleton)
        {
            return new Color(skeleton.r, skeleton.g, skeleton.b, skeleton.a);
        }

        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }
    }
}
