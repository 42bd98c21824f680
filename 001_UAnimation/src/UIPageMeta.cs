/// <summary>
/// A plain record pairing a page URL with a visibility flag.
/// </summary>
public class UIPageMeta
{
    public string pageUrl;
    public bool visible;
}
