using Spine;
using UnityEngine;

/// <summary>
/// Alpha and colour helpers for a skeleton's tint, on top of GetColor/SetColor.
/// </summary>
public static class SkeletonColorExtensions
{
    public static float GetAlpha(this Skeleton skeleton)
    {
        return skeleton.GetColor().a;
    }

    public static void SetAlpha(this Skeleton skeleton, float alpha)
    {
        Color color = skeleton.GetColor();
        color.a = alpha;
        skeleton.SetColor(color);
    }

    /// <summary>
    /// Sets red, green and blue; the skeleton keeps its alpha.
    /// </summary>
    public static void SetColorWithoutAlpha(this Skeleton skeleton, Color color)
    {
        color.a = skeleton.GetAlpha();
        skeleton.SetColor(color);
    }
}
