// Stand-in for UnityEngine.AssetBundleManifest and Hash128: the manifest asset of a manifest bundle
// lists each bundle with its hash and dependencies, one line each (README, "Asset bundle format").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace UnityEngine
{
    public sealed class AssetBundleManifest : Object
    {
        readonly List<string> _names = new List<string>();
        readonly Dictionary<string, Hash128> _hashes = new Dictionary<string, Hash128>();
        readonly Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();

        AssetBundleManifest() { }

        /// <summary>Reads lines of <c>&lt;bundle&gt; &lt;hash&gt; [&lt;dependency&gt; ...]</c>.</summary>
        internal static AssetBundleManifest Parse(string text)
        {
            var m = new AssetBundleManifest();
            foreach (var line in text.Split('\n'))
            {
                string[] parts = line.Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2) continue;
                m._names.Add(parts[0]);
                m._hashes[parts[0]] = Hash128.Parse(parts[1]);
                m._dependencies[parts[0]] = parts.Skip(2).ToArray();
            }
            return m;
        }

        public string[] GetAllAssetBundles() { return _names.ToArray(); }

        /// <summary>An unknown bundle has the zero hash.</summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return _hashes.TryGetValue(assetBundleName, out var h) ? h : default(Hash128);
        }

        /// <summary>The bundle's dependencies and theirs, each once.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var todo = new Stack<string>(new[] { assetBundleName });
            while (todo.Count > 0)
                if (_dependencies.TryGetValue(todo.Pop(), out var deps))
                    foreach (var d in deps)
                        if (d != assetBundleName && !result.Contains(d)) { result.Add(d); todo.Push(d); }
            return result.ToArray();
        }
    }

    /// <summary>A 128-bit hash, written as 32 hex digits.</summary>
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        uint u32_0, u32_1, u32_2, u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            this.u32_0 = u32_0;
            this.u32_1 = u32_1;
            this.u32_2 = u32_2;
            this.u32_3 = u32_3;
        }

        public static Hash128 Parse(string hashString)
        {
            hashString = (hashString ?? "").PadRight(32, '0');
            Func<int, uint> part = i => uint.Parse(hashString.Substring(i * 8, 8), NumberStyles.HexNumber);
            return new Hash128(part(0), part(1), part(2), part(3));
        }

        /// <summary>The MD5 of <paramref name="data"/> (the stand-in's side: the hash AssetBundleBuilder gives a bundle).</summary>
        internal static Hash128 Compute(byte[] data)
        {
            byte[] d;
            using (var md5 = MD5.Create()) d = md5.ComputeHash(data);
            return new Hash128(BitConverter.ToUInt32(d, 0), BitConverter.ToUInt32(d, 4), BitConverter.ToUInt32(d, 8), BitConverter.ToUInt32(d, 12));
        }

        public override string ToString() { return u32_0.ToString("x8") + u32_1.ToString("x8") + u32_2.ToString("x8") + u32_3.ToString("x8"); }
        public bool Equals(Hash128 other) { return u32_0 == other.u32_0 && u32_1 == other.u32_1 && u32_2 == other.u32_2 && u32_3 == other.u32_3; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return (int)(u32_0 ^ u32_1 * 31 ^ u32_2 * 17 ^ u32_3 * 7); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }
}
