/*
 * Resolves AudioClips by name through a static loader delegate, which host code must assign before
 * any Load call.
 */
using UnityEngine;

public class AudioLoader
{
    public delegate AudioClip Loader(string name);
    public static Loader loader;
    public static AudioClip Load(string name)
    {
        if (AudioLoader.loader == null)
        {
            Debug.LogError("AudioLoader not init");
        }
        return loader(name);
    }
}
