// Stand-in for UnityEngine.WWW: real file:// and http:// downloads (Transfer), the asset bundle
// cache of LoadFromCacheOrDownload (Caching), and the texture and asset bundle made from the data.
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transfer _transfer;
        AssetBundle _assetBundle;
        bool _assetBundleRead;

        public WWW(string url) : this(new Transfer(url)) { }

        WWW(Transfer transfer) { _transfer = transfer; }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, Caching.Version(version)); }

        /// <summary>Reads the cached copy of this hash when there is one, else downloads the bundle and caches it.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            string cached = Caching.PathOf(url, hash);
            if (Caching.IsVersionCached(url, hash)) return new WWW(new Transfer(new Uri(cached).AbsoluteUri));
            return new WWW(new Transfer(url, cached));
        }

        public bool isDone => _transfer.isDone;
        public float progress => _transfer.progress;
        public override bool keepWaiting => !isDone;

        /// <summary>Null on success; a network error, or "404 Not Found" for an HTTP error status.</summary>
        public string error => !isDone ? null : _transfer.networkError ?? (_transfer.isHttpError ? _transfer.responseCode + " " + _transfer.status : null);

        public byte[] bytes => _transfer.data ?? new byte[0];

        /// <summary>A new texture from PNG data each time; data that is no image gives Unity's 8x8 error texture.</summary>
        public Texture2D texture => Texture2D.Decode(bytes) ?? new Texture2D(8, 8);

        public AssetBundle assetBundle
        {
            get
            {
                if (!_assetBundleRead && isDone && error == null)
                {
                    _assetBundleRead = true;
                    _assetBundle = AssetBundle.Open(bytes, _transfer.url);
                }
                return _assetBundle;
            }
        }

        public void Dispose() { }

        /// <summary>Decodes %xx escapes and '+' as a space.</summary>
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
