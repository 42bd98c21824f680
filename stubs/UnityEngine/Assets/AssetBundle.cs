// Stand-in for UnityEngine.AssetBundle and AssetBundleRequest: bundle files in the stand-in's plain
// container format (README, "Asset bundle format"), read into TextAsset, Texture2D, Sprite,
// AudioClip, AssetBundleManifest and ScriptableObject assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        internal const string Magic = "StandInAssetBundle";

        /// <summary>Open bundles by name: like Unity, a second copy of an open bundle is refused.</summary>
        static readonly List<AssetBundle> _open = new List<AssetBundle>();

        sealed class Entry
        {
            public string type, path, name;
            public byte[] data;
        }

        readonly List<Entry> _entries = new List<Entry>();
        readonly Dictionary<string, Object> _objects = new Dictionary<string, Object>();

        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(File.ReadAllBytes(path), path);
        }

        internal static bool IsBundleData(byte[] data)
        {
            return data != null && data.Length > Magic.Length && Encoding.ASCII.GetString(data, 0, Magic.Length) == Magic;
        }

        /// <summary>Reads a bundle from its bytes; null (with Unity's error) when they are no bundle or the bundle is already open.</summary>
        internal static AssetBundle Open(byte[] data, string source)
        {
            var bundle = new AssetBundle();
            try
            {
                int pos = 0;
                string[] head = ReadLine(data, ref pos).Split(new[] { ' ' }, 3);
                if (head.Length != 3 || head[0] != Magic || head[1] != "1") throw new FormatException();
                bundle.name = head[2];
                while (pos < data.Length)
                {
                    string[] h = ReadLine(data, ref pos).Split(new[] { ' ' }, 3);
                    int length = int.Parse(h[1]);
                    var e = new Entry { type = h[0], path = h[2].ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(h[2]), data = new byte[length] };
                    Array.Copy(data, pos, e.data, 0, length);
                    pos += length;
                    if (data[pos++] != '\n') throw new FormatException();
                    bundle._entries.Add(e);
                }
            }
            catch (Exception)
            {
                bundle.DestroyNow();
                Debug.LogError("Failed to read data for the AssetBundle '" + source + "'.");
                return null;
            }
            _open.RemoveAll(b => !b);
            if (_open.Any(b => b.name == bundle.name))
            {
                bundle.DestroyNow();
                Debug.LogError("The AssetBundle '" + source + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            _open.Add(bundle);
            return bundle;
        }

        static string ReadLine(byte[] data, ref int pos)
        {
            int end = Array.IndexOf(data, (byte)'\n', pos);
            if (end < 0) throw new FormatException();
            string line = Encoding.UTF8.GetString(data, pos, end - pos);
            pos = end + 1;
            return line;
        }

        /// <summary>An asset is named by its path, its file name, or its file name without extension, ignoring case.</summary>
        IEnumerable<Entry> Find(string name)
        {
            name = (name ?? "").ToLowerInvariant();
            return _entries.Where(e => e.path == name || Path.GetFileName(e.path) == name || Path.GetFileNameWithoutExtension(e.path) == name);
        }

        public bool Contains(string name) { return Find(name).Any(); }

        public string[] GetAllAssetNames() { return _entries.Select(e => e.path).ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            // An empty name is looked up here like any other, unlike Unity, which throws
            // ArgumentException for it.
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            return Find(name).Select(e => Get(e, type)).FirstOrDefault(o => o != null);
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(name, type) };
            AssetsLoop.Add(() => { request.Finish(); return true; });
            return request;
        }

        public Object[] LoadAllAssets() { return _entries.Select(e => Get(e, typeof(Object))).Where(o => o != null).ToArray(); }

        /// <summary>Closes the bundle; with <paramref name="unloadAllLoadedObjects"/> the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in _objects.Values) DestroyImmediate(o);
            _objects.Clear();
            _open.Remove(this);
            DestroyNow();
        }

        /// <summary>The asset an entry holds as <paramref name="type"/>; each is made once while the bundle is open.</summary>
        Object Get(Entry e, Type type)
        {
            bool sprite = e.type == "Texture2D" && type == typeof(Sprite);
            string key = e.path + (sprite ? "|Sprite" : "");
            if (!_objects.TryGetValue(key, out var obj) || !obj)
            {
                obj = sprite ? MakeSprite(e) : Make(e);
                if (obj == null) return null;
                obj.name = e.type == "AssetBundleManifest" ? "AssetBundleManifest" : e.name;
                _objects[key] = obj;
            }
            return type.IsInstanceOfType(obj) ? obj : null;
        }

        Object MakeSprite(Entry e)
        {
            var texture = (Texture2D)Get(e, typeof(Texture2D));
            // The sprite always covers the whole texture with its pivot at the centre, whatever
            // rect and pivot Unity's import settings would give.
            return texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        Object Make(Entry e)
        {
            switch (e.type)
            {
                case "TextAsset": return new TextAsset(e.data);
                case "Texture2D": return Texture2D.Decode(e.data);
                // The entry's bytes are never read, so the clip holds no audio, unlike Unity,
                // which loads the clip's data.
                case "AudioClip": return (Object)Activator.CreateInstance(typeof(AudioClip), true);
                case "AssetBundleManifest": return AssetBundleManifest.Parse(Encoding.UTF8.GetString(e.data));
            }
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(e.type)).FirstOrDefault(x => x != null);
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract)
            {
                Debug.LogError("The asset '" + e.path + "' names an unknown type: " + e.type);
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            FillSerialized(so);
            string json = Encoding.UTF8.GetString(e.data);
            JsonUtility.FromJsonOverwrite(json, so);
            ResolveReferences(so, JsonMapper.ToObject(json));
            Messages.SendPlain(so, "Awake");
            Messages.SendPlain(so, "OnEnable");
            return so;
        }

        /// <summary>
        /// Fields of an Object type (or arrays and lists of one) whose JSON value is an asset path (or a
        /// list of them) get those assets of this bundle, as the field's type.
        /// </summary>
        void ResolveReferences(ScriptableObject so, JsonData json)
        {
            var keys = ((IDictionary)json).Keys.Cast<string>().ToList();
            foreach (var f in SerializedFields(so.GetType()))
            {
                if (!keys.Contains(f.Name) || json[f.Name] == null) continue;
                JsonData v = json[f.Name];
                Type ft = f.FieldType;
                Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                if (element == null && typeof(Object).IsAssignableFrom(ft) && v.IsString)
                {
                    f.SetValue(so, LoadAsset((string)v, ft));
                }
                else if (element != null && typeof(Object).IsAssignableFrom(element) && v.IsArray)
                {
                    var list = (IList)(ft.IsArray ? Array.CreateInstance(element, v.Count) : Activator.CreateInstance(ft));
                    for (int i = 0; i < v.Count; i++)
                    {
                        Object asset = v[i] != null && v[i].IsString ? LoadAsset((string)v[i], element) : null;
                        if (ft.IsArray) list[i] = asset; else list.Add(asset);
                    }
                    f.SetValue(so, list);
                }
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
