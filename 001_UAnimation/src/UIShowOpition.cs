/// <summary>
/// How a UIAssembly is placed when it shows.
/// </summary>
public enum UIShowOpition
{
    /// <summary>Moves the screen to the last sibling before it shows, so it draws above the others.</summary>
    Top,
}
