namespace UAnimation
{
    /// <summary>
    /// How a tween's normalized time runs past its duration: Once ends the tween, Loop wraps,
    /// PingPong folds back, Clamp holds the end pose and keeps running.
    /// </summary>
    public enum TweenMode
    {
        Once,
        Loop,
        PingPong,
        Clamp,
    }

    /// <summary>
    /// Whether a preset's position is added to the object's position at Play time or used as is.
    /// </summary>
    public enum RelativeMode
    {
        Relative,
        Absoultely,
    }
}
