// The stand-in's side of asset bundles (no Unity type): writes bundle files in the stand-in's format
// (README, "Asset bundle format"), as a build would, for tests and the example.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundleBuilder
    {
        readonly string _name;
        readonly List<(string type, string path, byte[] data)> _entries = new List<(string, string, byte[])>();
        readonly StringBuilder _manifest = new StringBuilder();

        public AssetBundleBuilder(string bundleName) { _name = bundleName; }

        /// <summary>A TextAsset.</summary>
        public AssetBundleBuilder Add(string assetPath, string text) { return Add("TextAsset", assetPath, Encoding.UTF8.GetBytes(text)); }

        /// <summary>A Texture2D (kept as PNG), a ScriptableObject (kept as JsonUtility's JSON), a TextAsset or an AudioClip.</summary>
        public AssetBundleBuilder Add(string assetPath, Object asset)
        {
            switch (asset)
            {
                case Texture2D t: return Add("Texture2D", assetPath, t.EncodeToPNG());
                case TextAsset t: return Add("TextAsset", assetPath, t.bytes);
                case AudioClip _: return Add("AudioClip", assetPath, new byte[0]);
                default: return Add(asset.GetType().FullName, assetPath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(asset)));
            }
        }

        /// <summary>An entry as it is written: <paramref name="type"/> is TextAsset, Texture2D, AudioClip, AssetBundleManifest or a ScriptableObject class.</summary>
        public AssetBundleBuilder Add(string type, string assetPath, byte[] data)
        {
            _entries.Add((type, assetPath, data));
            return this;
        }

        /// <summary>A line of the bundle's AssetBundleManifest asset (this bundle is then a manifest bundle).</summary>
        public AssetBundleBuilder AddManifestEntry(string bundle, Hash128 hash, params string[] dependencies)
        {
            _manifest.Append(string.Join(" ", new[] { bundle, hash.ToString() }.Concat(dependencies))).Append('\n');
            return this;
        }

        public byte[] ToArray()
        {
            var s = new MemoryStream();
            void Line(string text) { var b = Encoding.UTF8.GetBytes(text + "\n"); s.Write(b, 0, b.Length); }
            Line(AssetBundle.Magic + " 1 " + _name);
            var entries = _entries.ToList();
            if (_manifest.Length > 0) entries.Add(("AssetBundleManifest", "AssetBundleManifest", Encoding.UTF8.GetBytes(_manifest.ToString())));
            foreach (var e in entries)
            {
                Line(e.type + " " + e.data.Length + " " + e.path);
                s.Write(e.data, 0, e.data.Length);
                s.WriteByte((byte)'\n');
            }
            return s.ToArray();
        }

        /// <summary>The MD5 of the file's bytes, for the manifest.</summary>
        public Hash128 hash => Hash128.Compute(ToArray());

        /// <summary>Writes the bundle file (creating its folder) and returns its hash.</summary>
        public Hash128 Save(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllBytes(file, ToArray());
            return hash;
        }
    }
}
