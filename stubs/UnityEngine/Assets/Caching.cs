// Stand-in for UnityEngine.Caching: the asset bundle cache that WWW.LoadFromCacheOrDownload fills,
// a folder per bundle (the URL's file name) and a file per hash under <root>/Cache/AssetBundles.
using System.IO;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(PathOf(url, hash)); }

        /// <summary>A version number is the hash 0-0-0-version, as in Unity.</summary>
        public static bool IsVersionCached(string url, int version) { return IsVersionCached(url, Version(version)); }

        internal static Hash128 Version(int version) { return new Hash128(0, 0, 0, (uint)version); }

        internal static string PathOf(string url, Hash128 hash)
        {
            string name = url ?? "";
            int q = name.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) name = name.Substring(0, q);
            name = name.Substring(name.LastIndexOf('/') + 1);
            return Path.Combine(Path.Combine(Application.temporaryCachePath, "AssetBundles"), name, hash.ToString());
        }
    }
}
