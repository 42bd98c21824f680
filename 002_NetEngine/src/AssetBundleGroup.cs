/*
 * Loads Unity asset bundles from StreamingAssets or from remote URLs, and tracks which loaded
 * bundle holds each asset. AssetBundleGroup is one persistent component per manifest name.
 * LoadManifest first reads the manifest shipped in StreamingAssets, then reads the configured one,
 * and builds one AssetBundleLoader per bundle name with that manifest's hash. Each loader runs its
 * file load or download as a coroutine and reports through a Request, which callers can yield on
 * or attach callbacks to. A finished loader registers itself and its asset names in static tables,
 * so the static LoadAsset_S calls can find an asset's bundle by path until that bundle is
 * unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Wraps one asset bundle. In hash mode the desired build is a Hash128 taken from a manifest;
/// otherwise it is an int version, where -1 means a plain download that is not cached. The running
/// hash and version record what was actually loaded, so comparing them with the desired values
/// tells whether a reload is needed.
/// </summary>
public class AssetBundleLoader
{
    private string[] _urls;
    private string _bundleName;
    private string _variantName;
    private Hash128 _desiredHash;
    private AssetBundle _raw;
    private bool _isHashMode;
    private Hash128 _runningHash;
    private int _runningVersion;
    private bool _isStreamingAssetsURL;
    /// <summary>
    /// Hash of the same bundle in the manifest shipped in StreamingAssets, or null when no such
    /// manifest was read. When it equals the desired hash, the bundle is read from the local file
    /// instead of downloaded.
    /// </summary>
    private Hash128? _internalHash;
    private const string EVENT_CONTAINS = "AssetBundle.Contains";

    /// <summary>
    /// Maps asset paths to the name of the loaded bundle that provides them; a bundle loaded later
    /// that lists the same path takes over the entry.
    /// </summary>
    private static Dictionary<string, string> _assetsNameToBundleName = new Dictionary<string, string>();
    /// <summary>
    /// Loaders that currently hold a loaded bundle, keyed by bundle name. Every name in the asset
    /// table points at a loader here, because both tables are filled when a load succeeds and
    /// cleared together in Unload.
    /// </summary>
    private static Dictionary<string, AssetBundleLoader> _enabledLoaders = new Dictionary<string, AssetBundleLoader>();
    public static bool isDebugOn = true;

    public AssetBundleLoader(string bundleName, Hash128 hash, string[] urls) :
        this(bundleName, hash, urls, null)
    { 
       
    }

    /// <summary>
    /// Stays -1 until a version is given; in version mode, -1 selects an uncached download in
    /// _LoadAsync.
    /// </summary>
    private int _desiredVersion = -1;

    /// <summary>
    /// Hash-mode constructor used by AssetBundleGroup, which also passes this bundle's hash from
    /// the StreamingAssets manifest.
    /// </summary>
    internal AssetBundleLoader(string bundleName, Hash128 hash, string[] urls, Hash128? internalHash)
    {
        _bundleName = bundleName;
        _urls = urls;
        _desiredHash = hash;
        _isHashMode = true;
        _internalHash = internalHash;
        FixUrl();
    }

    public AssetBundleLoader(string bundleName, int version, string[] urls)
    {
        _bundleName = bundleName;
        _urls = urls;
        _desiredVersion = version;
        _isHashMode = false;
        FixUrl();
    }

    /// <summary>
    /// Overwriting existing entries keeps the most recently loaded bundle as the owner when two
    /// bundles list the same asset.
    /// </summary>
    private static void CacheAssetNamesToBundleName(string[] assetnames, string bundleName)
    {
        foreach (var assetname in assetnames)
        {
            if (!_assetsNameToBundleName.ContainsKey(assetname))
            {
                _assetsNameToBundleName.Add(assetname, bundleName);
            }
            else
            {
                _assetsNameToBundleName[assetname] = bundleName;
            }
        }
    }

    public static string FindAssetBundleName(string assetPath)
    {
        // Lowercases the path before the lookup, so stored keys are matched in lowercase; returns
        // null when no loaded bundle lists the asset.
        assetPath = assetPath.ToLower();
        string res = null;
        _assetsNameToBundleName.TryGetValue(assetPath,out res);
        return res;
    }

    private static void UncacheAssetNames(string[] assetnames, string bundleName)
    {
        foreach (var assetname in assetnames)
        {
            string cachedBundleName = null;
            _assetsNameToBundleName.TryGetValue(assetname, out cachedBundleName);
            // Drops only the entries this bundle still owns, so names that another loaded bundle
            // took over stay mapped. Example: if bundle A and then bundle B both list x.png,
            // unloading A keeps x.png mapped to B.
            if (cachedBundleName == bundleName)
            {
                _assetsNameToBundleName.Remove(assetname);
            }
        }
    }

    public static bool ContainsAsset_S(string assetPath)
    {
        assetPath = assetPath.ToLower();
        return _assetsNameToBundleName.ContainsKey(assetPath);
    }

    public static UnityEngine.Object LoadAsset_S(string assetPath, Type type)
    {
        var bundleName = FindAssetBundleName(assetPath);
        if (bundleName == null)
        {
            UnityEngine.Debug.LogWarningFormat("Can not find assetPath in cache:{0}", assetPath);
            return null;
        }

        // The name came from the asset table, so a registered loader exists for it.
        var loader = _enabledLoaders[bundleName];
        return loader.LoadAsset(assetPath, type);
    }



    public static void LoadAssetAsync_S(string assetPath, Type type,System.Action<UnityEngine.Object> onDone)
    {
        var bundleName = FindAssetBundleName(assetPath);
        if (bundleName == null)
        {
            // A path that no loaded bundle lists completes at once with null instead of throwing.
            onDone.Invoke(null);
            return;
        }

        var loader = _enabledLoaders[bundleName];
        loader.LoadAssetAsync(assetPath, type, onDone);
    }

    public string variant
    {
        get
        {
            // Computed once and cached. Example: a bundle named ui.hd gives the variant hd, while
            // ui gives an empty string.
            if (_variantName == null)
            {
                var ext = Path.GetExtension(_bundleName);
                if (!string.IsNullOrEmpty(ext))
                {
                    _variantName = ext.Substring(1);
                }
                else
                {
                    _variantName = string.Empty;
                }
            }
            return _variantName;
        }
    }

    public void UpdateUrl(string[] url)
    {
        _urls = url;
        FixUrl();
    }

    /// <summary>
    /// Switches to hash mode. The loaded bundle stays in memory, but IsLoadedVersionDirty now
    /// reports true if the new hash differs from the running one.
    /// </summary>
    public void UpdateHash(Hash128 hash)
    {
        _desiredHash = hash;
        _isHashMode = true;
    }

    public void UpdateVersion(int version)
    {
        _desiredVersion = version;
        _isHashMode = false;
    }

    string streamingAssetsPath
    {
        get
        {
            return Application.streamingAssetsPath;
        }
    }

    string assetsPathInternal
    {
        get
        {
            return streamingAssetsPath + "/" + _bundleName;
        }
    }

    void FixUrl()
    {
        // With no URLs, the only source is the bundle's file under StreamingAssets, and the loader
        // is marked as internal.
        if (_urls == null || _urls.Length==0)
        {
            _urls = new string[] { assetsPathInternal };
            _isStreamingAssetsURL = true;
        }
        else
        {
            _isStreamingAssetsURL = false;
        }
    }

    public bool isInternal
    {
        get
        {
            // The lifted comparison is false when _internalHash is null, so a bundle counts as
            // internal only through an empty URL list or a hash that matches the shipped manifest.
            return _isStreamingAssetsURL || _desiredHash == _internalHash;
        }
    }

    public bool isLoaded
    {
        get
        {
            return _raw != null;   
        }
    }

    public string[] GetAllAssetNames()
    {
        return _raw.GetAllAssetNames();
    }

    public UnityEngine.Object[] LoadAllAssets()
    {
        if (!isLoaded)
        {
            throw new Exception("you should call AssetBundleLoader.Load() first!");
        }

        return _raw.LoadAllAssets();
    }


    /// <summary>
    /// Completes at once, with success and a null value, when the running hash and version already
    /// match the desired ones. Otherwise it unloads the bundle and returns the request of a fresh
    /// LoadAsync instead.
    /// </summary>
    public AssetBundleGroup.Request ReloadIfDirtyAsync(bool unloadAll)
    {
        var req = new AssetBundleGroup.Request();
        if (!IsLoadedVersionDirty())
        {
            req.NotifyDone(null);
            return req;
        }

        Unload(unloadAll);
       return LoadAsync();
    }


    /// <summary>
    /// Returns a pending request right away. The coroutine reports progress on it and completes it
    /// with the AssetBundle, or with null and success false when every URL failed.
    /// </summary>
    public AssetBundleGroup.Request LoadAsync()
    {
        AssetBundleGroup.Request req = new AssetBundleGroup.Request();
        
        if (_raw != null)
        {
            req.NotifyDone(null,false);
            throw new Exception("Already load " + _bundleName);
        }

        if (isDebugOn)
        {
            Debug.LogFormat("[{0}]Load AssetBundle ==> {1}", Time.realtimeSinceStartup, _bundleName);
        }

        // The loader is not a MonoBehaviour, so the shared CoroutineRunner drives the coroutine.
        CoroutineRunner.Run(_LoadAsync(req));
        return req;
    }

    public bool ContainsAsset(string assetPath)
    {
        if (_raw == null)
        {
            throw new Exception("bundle should be loaded first :" + _bundleName);
        }

        return _raw.Contains(assetPath);
    }

    public T LoadAsset<T>(string assetPath) where T: UnityEngine.Object
    {
        if (!isLoaded)
        {
            throw new Exception("assetbundle should be load first! :" + name);
        }


        return _raw.LoadAsset<T>(assetPath);
    }

    public UnityEngine.Object LoadAsset(string assetPath, System.Type type)
    {
        if (_raw == null)
        {
            throw new Exception("AssetBundle has not been loaded : " + name);
        }

        assetPath = assetPath.ToLower();
        return _raw.LoadAsset(assetPath, type);
    }

    public Coroutine LoadAssetAsync(string assetPath, System.Type type, System.Action<UnityEngine.Object> onDone)
    {
        return CoroutineRunner.Run(_LoadAssetAsync(assetPath, type, onDone));
    }

    IEnumerator _LoadAssetAsync(string assetPath, System.Type type, System.Action<UnityEngine.Object> onDone)
    {
        if (_raw == null)
        {
            throw new Exception("AssetBundle has not been loaded : " + name);
        }

        var req = _raw.LoadAssetAsync(assetPath, type);
        yield return req;
        onDone.Invoke(req.asset);
    }

    bool IsVersionCached(string url)
    {
        if (_isHashMode)
        {
            // A hash that matches the shipped manifest counts as cached, because the bundle is
            // then read from StreamingAssets and needs no download.
            if (_desiredHash == _internalHash)
            {
                return true;
            }
            return Caching.IsVersionCached(url,_desiredHash);
        }
        else
        {
            return Caching.IsVersionCached(url, _desiredVersion);
        }
    }

    /// <summary>
    /// True as soon as any one URL has the desired build in Unity's cache.
    /// </summary>
    public bool IsVersionCached()
    {
        foreach (var url in _urls)
        {
            if (IsVersionCached(url))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsLoadedVersionDirty()
    {
        // Checks both version and hash, so a change made through either UpdateHash or
        // UpdateVersion marks the loader dirty until the next successful load.
        return _desiredVersion != _runningVersion || _desiredHash != _runningHash;
    }

    public int runningVersion
    {
        get
        {
            return _runningVersion;
        }
    }

    public int desiredVersion
    {
        get
        {
            return _desiredVersion;
        }
    }

    public string name
    {
        get
        {
            return _bundleName;
        }
    }

    /// <summary>
    /// Tries each URL in order and stops at the first one that yields a bundle; a failed download
    /// or a null bundle moves on to the next URL.
    /// </summary>
    IEnumerator _LoadAsync(AssetBundleGroup.Request req)
    {

        var bundleName = _bundleName;
        AssetBundle bd =null;

        foreach (var url in _urls)
        {

            bool needUpdate = !IsVersionCached(url);
            if (isDebugOn)
            {
                Debug.LogFormat("Load {0} from {1}, needUpdate = {2}", bundleName, url, needUpdate);   
            }

            if (this.isInternal)
            {
                // Internal bundles read the StreamingAssets file synchronously and jump straight
                // to full progress, whatever the URL.
                bd = AssetBundle.LoadFromFile(assetsPathInternal);
                req.progress = 1;
            }
            else
            {

                WWW www = null;
                // Hash mode and a set version both use Unity's download cache, keyed by that
                // value; version -1 uses a plain request that is not cached.
                if (_isHashMode)
                {
                    www = WWW.LoadFromCacheOrDownload(url, _desiredHash);
                } else if (_desiredVersion == -1)
                {
                    www = new WWW(url);
                }
                else
                {
                    www = WWW.LoadFromCacheOrDownload(url, _desiredVersion);
                }

                // Polls once per frame and copies the download progress onto the request.
                while (!www.isDone)
                {
                    req.progress = www.progress;
                    yield return null;
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogErrorFormat("Load failed! {0},\n{1}", url, www.error);
                    continue;
                }

                // Reading assetBundle can throw, for example when the data is not a bundle. The
                // exception is logged and bd stays null, so the next URL is tried.
                try
                {
                    bd = www.assetBundle;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }


            if (bd == null)
            {
                Debug.LogError("load assetbundle failed:" + url);
            }
            else
            {
                if (isDebugOn)
                {
                    Debug.LogFormat("load completed from :{0},hash = {1},version = {2}",url,_desiredHash,_desiredVersion);
                }
                // Records the loaded hash and version, which makes IsLoadedVersionDirty false,
                // then registers the loader and its asset names for the static lookups.
                // Registration needs that no other loader with this name is currently loaded,
                // since Dictionary.Add rejects duplicate keys.
                _raw = bd;
                _runningHash = _desiredHash;
                _runningVersion = _desiredVersion;
                _enabledLoaders.Add(this.name,this);
                CacheAssetNamesToBundleName(GetAllAssetNames(), name);
                break;
            }

        }

        
        // success is true exactly when some URL produced a bundle.
        req.NotifyDone(bd,bd!=null);
    }

    /// <summary>
    /// Unloads the bundle to release memory.
    /// Attention!! please ensure that there are no objects from 
    /// this bundle that are being used in memory BEFORE calling this
    /// function.
    /// </summary>
    /// <param name="unloadAll">If set to <c>true</c> unload all.</param>
    public void Unload(bool unloadAll)
    {
        if (_raw == null)
        {
            Debug.Log("Try to unload assetbundle,but raw is null");
            return;
        }
        // Asset names are read from the bundle before it is unloaded, because GetAllAssetNames
        // needs _raw.
        UncacheAssetNames(GetAllAssetNames(), name);
        _enabledLoaders.Remove(this.name);
        _raw.Unload(unloadAll);
        _raw = null;
    }

    AssetBundle raw
    {
        get
        {
            return _raw;
        }
    }

    /// <summary>
    /// Created on first use on a GameObject kept across scene loads, so coroutines started for any
    /// loader keep running after a scene change.
    /// </summary>
    public class CoroutineRunner : MonoBehaviour
    {
        private static CoroutineRunner _instance;

        public static Coroutine Run(IEnumerator it)
        {
            if (_instance == null)
            {
                _instance = new GameObject("CoroutineRunner").AddComponent<CoroutineRunner>();
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance.StartCoroutine(it);
        }
    }
}

/// <summary>
/// A AssetBundleManager manage all the bundles associated with the same Manifest.
/// </summary>
public class AssetBundleGroup : MonoBehaviour
{
    /// <summary>
    /// Resolves variants: for each bundle base name it keeps one full name, chosen through the
    /// fallback variant list.
    /// </summary>
    public class AssetBundleManifestWrapper
    {
        public AssetBundleManifestWrapper(AssetBundleManifest manifest,string[] variants)
        {
            this.manifest = manifest;
            _variantsFallback = variants;
            _bundleNames = GenerateBundleNames();
        }

        public Hash128 GetAssetBundleHash(string fullname)
        {
            return manifest.GetAssetBundleHash(fullname);
        }

        public string[] GetAllAssetBundles()
        {
            return _bundleNames;
        }

        /// <summary>
        /// Matches on the file name without its extension, so ui finds ui.hd; returns null when no
        /// resolved name has that base.
        /// </summary>
        public string FindBundleNameWithVariant(string mainName)
        {
            foreach (var n in _bundleNames)
            {
                if (Path.GetFileNameWithoutExtension(n) == mainName)
                {
                    return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Groups the manifest's bundle names by base name and picks the first fallback variant
        /// present in each group, else the group's first entry. Example: with ui.hd and ui.sd in
        /// the manifest and fallback {sd, hd}, the result holds ui.sd.
        /// </summary>
        public string[] GenerateBundleNames()
        {

            var rawbundles = manifest.GetAllAssetBundles();
            var groups = rawbundles.GroupBy(arg => Path.GetFileNameWithoutExtension(arg));
            return groups.Select((group) =>
            {
                //find varient first
                if (_variantsFallback != null)
                {
                    foreach (var v in _variantsFallback)
                    {
                        if (group.Contains(group.Key + "." + v))
                        {
                            return group.Key + "." + v;
                        }
                    }
                }

                return group.First();
            }).ToArray();
        }

        public AssetBundleManifest manifest
        {
            get;
            private set;
        }

        private string[] _variantsFallback;
        private string[] _bundleNames;
    }

    /// <summary>
    /// Handle for an asynchronous operation. Yielding it in a coroutine waits until NotifyDone is
    /// called, and callbacks added with AddOnDone receive the completion value.
    /// </summary>
    public class Request : CustomYieldInstruction
    {
        private object _value;
        Action<object> onDone;

        public Request()
        {
            userValue = string.Empty;
        }

        public override bool keepWaiting
        {
            get
            {
                return !isDone;
            }
        }

        /// <summary>
        /// A callback added after completion runs immediately with the stored value; one added
        /// before completion is queued and runs inside NotifyDone.
        /// </summary>
        public void AddOnDone(Action<object> onDone)
        {
            if (isDone)
            {
                if (onDone != null)
                {
                    onDone.Invoke(value);
                }
            }
            else
            {
                this.onDone += onDone;
            }
        }

        public float progress
        {
            get;
            internal set;
        }

        public string userValue
        {
            get;
            internal set;
        }

        public object value
        {
            get
            {
                return _value;
            }
        }

        public bool isDone
        {
            get;
            private set;
        }

        public bool success
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets the result before invoking callbacks, so callbacks already see isDone, success and
        /// value. Progress is forced to 1 even on failure.
        /// </summary>
        public void NotifyDone(object value,bool success = true)
        {
            _value = value;
            this.success = success;
            isDone = true;
            progress = 1;
            if (onDone != null)
            {
                onDone.Invoke(value);
            }
        }

        internal IEnumerator WaitUntilDone()
        {
            while (!isDone)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Manifest read from the configured source; each successful LoadManifest replaces it.
    /// </summary>
    AssetBundleManifestWrapper _manifestWrapper;
    /// <summary>
    /// Manifest shipped in StreamingAssets, read at most once; its hashes let loaders skip
    /// downloads for unchanged bundles.
    /// </summary>
    AssetBundleManifestWrapper _internalManifestWrapper;
    /// <summary>
    /// Set after the first attempt to read the shipped manifest, even when that attempt failed, so
    /// the attempt is not repeated.
    /// </summary>
    bool _internalManifestChecked;
    AssetBundleLoader _manifestLoader;
    /// <summary>
    /// One loader per resolved bundle name, rebuilt after each manifest load.
    /// </summary>
    Dictionary<string, AssetBundleLoader> _bundleLoaders = new Dictionary<string, AssetBundleLoader>();

    /// <summary>
    /// One group per manifest name across the process.
    /// </summary>
    static Dictionary<string, AssetBundleGroup> _dict = new Dictionary<string, AssetBundleGroup>();

    public bool isDebugOn = true;

    public List<string> loadedBundleNames
    {
        get
        {
            return _bundleLoaders.Values.Where(arg => arg.isLoaded).Select(arg => arg.name).ToList();
        }
    }

    void SetupManifestConfig(string manifestName, string[] urls)
    {
        // Version -1 loads the manifest bundle without the download cache when URLs are given;
        // with no URLs it is read from StreamingAssets.
        _manifestLoader = new AssetBundleLoader(manifestName,-1, urls);
    }

    public AssetBundleLoader manifestLoader
    {
        get
        {
            return _manifestLoader;
        }
    }

    public AssetBundleLoader GetBundleLoader(string bundleName)
    {
        if (!_bundleLoaders.ContainsKey(bundleName))
        {
            throw new Exception("Does not contains a bundle loader : " + bundleName);
        }
        return _bundleLoaders[bundleName];
    }

    public AssetBundleLoader GetBundleLoaderWithMainName(string mainName)
    {
        if (manifest ==null)
        {
            throw new Exception("Manifest should be loaded first!");
        }

        var bundleName = manifest.FindBundleNameWithVariant(mainName);
        if (bundleName == null)
        {
            throw new Exception("Can not find bundle name for :" + mainName);
        }

        return GetBundleLoader(bundleName);
    }

    public AssetBundleLoader[] GetBundleLoadersWithPrefix(string prefix)
    {
        if (manifest == null)
        {
            throw new Exception("Manifest should be loaded first!");
        }

        var names = manifest.GetAllAssetBundles();
        // Names come from the resolved manifest list, which matches the loader keys after
        // ReGenerateBundleLoaders.
        return names.Where(name => name.StartsWith(prefix)).Select(arg=>_bundleLoaders[arg]).ToArray();
    }

    public AssetBundleLoader[] GetAllBundleLoaders()
    {
        return _bundleLoaders.Values.ToArray();
    }

    public void UnloadBundle(string bundleName, bool unloadAll)
    {
        _bundleLoaders[bundleName].Unload(unloadAll);
    }

    public void UnloadAll()
    {
        foreach (var bundleName in _bundleLoaders.Keys)
        {
            var loader = _bundleLoaders[bundleName];
            if (isDebugOn)
            {
                Debug.Log("unload ==> " + bundleName);
            }
            loader.Unload(true);
        }
    }

    /// <summary>
    /// The first call reads the manifest bundle from StreamingAssets to learn the shipped hashes,
    /// then loads the configured manifest; later calls go straight to the configured one. The
    /// returned request reports success only when the configured manifest was read and the loaders
    /// were rebuilt.
    /// </summary>
    public Request LoadManifest(string[] variantsFallback)
    {
        if (isDebugOn)
        {
            Debug.Log(string.Format("Load manifest {0},version = {1}", manifestName,_manifestLoader.desiredVersion));
        }
        Request req = new Request();

        Action loadManifest = () =>
        {
            var manifestReq = _manifestLoader.LoadAsync();
            Action<object> onDone = (o) =>
              {
                  if (!manifestReq.success)
                  {
                      req.NotifyDone(null, false);
                      return;
                  }

                  // The manifest object is taken out before the bundle is unloaded with false,
                  // which frees the bundle while keeping loaded objects alive.
                  AssetBundleManifest manifest = _manifestLoader.LoadAsset("assetbundlemanifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
                  _manifestLoader.Unload(false);
                  if (manifest == null)
                  {
                      Debug.LogError("Load manifest failed! : " + manifestName);
                      req.NotifyDone(null, false);
                      return;
                  }

                  _manifestWrapper = new AssetBundleManifestWrapper(manifest,variantsFallback);
                  // Loaders are rebuilt only after the new wrapper is in place, because
                  // ReGenerateBundleLoaders reads it through the manifest property.
                  ReGenerateBundleLoaders();
                  req.NotifyDone(null, true);
              };
            manifestReq.AddOnDone(onDone);
        };
        

        if (_internalManifestWrapper!=null || _internalManifestChecked)
        {
            loadManifest();
            return req;
        }
        else
        {
            // Null URLs make this loader read the manifest bundle from StreamingAssets.
            var internalManifestLoader = new AssetBundleLoader(manifestName,-1,null);

            var internalManifestReq = internalManifestLoader.LoadAsync();
            internalManifestReq.AddOnDone((obj) =>
             {
                 _internalManifestChecked = true;
                 if (internalManifestReq.success)
                 {
                     var manifest = internalManifestLoader.LoadAsset("assetbundlemanifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
                     internalManifestLoader.Unload(false);
                     if (manifest == null)
                     {
                         Debug.LogError("Load manifest failed! : " + manifestName);
                         req.NotifyDone(null, false);
                         return;
                     }

                     _internalManifestWrapper = new AssetBundleManifestWrapper(manifest,variantsFallback);
                 }

                 // The configured manifest is loaded next whether or not a shipped manifest was
                 // found; without a shipped manifest, no loader gets an internal hash.
                 loadManifest();
             });
        }



        return req;
    }

    Hash128? GetInternalAssetBundleHash(string bundleName)
    {
        if (_internalManifestWrapper == null)
        {
            return null;
        }

        return _internalManifestWrapper.GetAssetBundleHash(bundleName);
    }

    /// <summary>
    /// Unloads and removes loaders whose names left the manifest, adds loaders for new names with
    /// their manifest and shipped hashes, and passes the new hash to existing loaders. A kept
    /// loader stays loaded, so a changed hash shows up as a dirty loader for
    /// ReloadDirtyAssetBundles.
    /// </summary>
    void ReGenerateBundleLoaders()
    {
        var assetBundleNames = manifest.GenerateBundleNames();

        var bundleNamesToDelete = _bundleLoaders.Keys.Except(assetBundleNames).ToList();
        foreach (var deleteName in bundleNamesToDelete)
        {
            _bundleLoaders[deleteName].Unload(true);
            _bundleLoaders.Remove(deleteName);
        }

        foreach (var fullname in assetBundleNames)
        {
            if (!_bundleLoaders.ContainsKey(fullname))
            {
                AssetBundleLoader loader = new AssetBundleLoader(fullname, manifest.GetAssetBundleHash(fullname), null, GetInternalAssetBundleHash(fullname));
                _bundleLoaders.Add(fullname, loader);
            }
            else
            {
                var loader = _bundleLoaders[fullname];
                loader.UpdateHash(manifest.GetAssetBundleHash(fullname));
            }
        }
    }

    /// <summary>
    /// Finds the key by reference; an empty key means the loader is not in this group, and nothing
    /// happens.
    /// </summary>
    public void RemoveBundleLoader(AssetBundleLoader bundleLoader)
    {
        string key = string.Empty;
        foreach (var item in _bundleLoaders)
        {
            if (item.Value == bundleLoader)
            {
                key = item.Key;
                break;
            }
        }

        if (key != string.Empty)
        {
            _bundleLoaders[key].Unload(true);
            _bundleLoaders.Remove(key);
        }
    }

    public AssetBundleManifestWrapper manifest
    {
        get
        {
            return _manifestWrapper;
        }
    }

    public bool isManifestLoaded
    {
        get
        {
            return _manifestWrapper != null;
        }
    }

    public void UnloadManifest()
    {
        manifestLoader.Unload(true);
        _manifestWrapper = null;
    }

    public string manifestName
    {
        get
        {
            return _manifestLoader.name;
        }
    }

    /// <summary>
    /// Loads every bundle that is not yet loaded, one after another, and stops at the first
    /// failure. Progress is split evenly across loaders: with 4 loaders each gets 0.25, so the
    /// third loader at half progress gives Lerp(0.5, 0.75, 0.5) = 0.625. With no loaders the loop
    /// never runs and the request succeeds.
    /// </summary>
    IEnumerator _LoadAllAssetBundles(Request req)
    {

        if (manifest == null)
        {
            Debug.LogError("Manifest is null!! Try load manifest first");
            req.NotifyDone(null,false);
            yield break;
        }

        int idx = 0;
        float delta = 1.0f / _bundleLoaders.Count;
        foreach (var loader in _bundleLoaders.Values)
        {
            if (!loader.isLoaded)
            {

                var subReq = loader.LoadAsync();
                while (subReq.keepWaiting)
                {
                    req.progress = Mathf.Lerp(idx * delta, (idx + 1) * delta, subReq.progress);
                    yield return null;
                }

                if (!subReq.success)
                {
                    req.NotifyDone(null, false);
                    yield break;
                }
            }
            idx++;
        }

        req.NotifyDone(null, true);
    }

    public Request LoadAllAssetBundles()
    {
        Request req = new Request();
        StartCoroutine(_LoadAllAssetBundles(req));
        return req;
    }

    public void LoadAllAssets()
    {
        foreach (var loader in _bundleLoaders.Values)
        {
            loader.LoadAllAssets();
        }
    }


    /// <summary>
    /// Returns false as soon as any loader has its desired build cached for none of its URLs;
    /// loaders that match the shipped manifest count as cached.
    /// </summary>
    public bool CheckIsAllAssetBundlesCached()
    {
        foreach (var loader in _bundleLoaders.Values)
        {
            if (!loader.IsVersionCached())
            {
                return false;
            }
        }
        return true;
    }

    public bool HasAssetBundleDirty()
    {
        return _bundleLoaders.Any(arg => arg.Value.IsLoadedVersionDirty());
    }

    AssetBundleLoader[] GetDirtyLoaders()
    {
        return _bundleLoaders.Values.Where(arg => arg.IsLoadedVersionDirty()).ToArray();
    }

    public AssetBundleLoader[] GetUncachedLoaders()
    {
        return _bundleLoaders.Values.Where(arg => !arg.IsVersionCached()).ToArray();
    }

    public Request UpgradeAssetBundles()
    {
        Request req = new Request();
        StartCoroutine(_UpgradeAssetBundles(req));
        return req;
    }

    public Request ReloadDirtyAssetBundles(bool unloadAll)
    {
        Request req = new Request();
        StartCoroutine(_ReloadDirtyAssetBundles(req, unloadAll));
        return req;
    }


    /// <summary>
    /// Reloads each dirty loader in turn, with the same progress split as _LoadAllAssetBundles.
    /// </summary>
    IEnumerator _ReloadDirtyAssetBundles(Request req, bool unloadAll)
    {
        var loaders = GetDirtyLoaders();

        float delta = 1.0f / loaders.Length;
        int idx = 0;
        foreach (var loader in loaders)
        {

            var subReq = loader.ReloadIfDirtyAsync(unloadAll);

            while (subReq.keepWaiting)
            {
                req.progress = Mathf.Lerp(idx * delta, (idx + 1) * delta, subReq.progress);
                yield return null;
            }

            if (!subReq.success)
            {
                req.NotifyDone(idx, false);
                yield break;
            }

            idx++;
        }

        // On success the value passed is the number of dirty loaders reloaded; on failure the
        // branch above passes the index of the loader that failed, and later loaders are
        // not attempted.
        req.NotifyDone(loaders.Count(), true);
    }

    /// <summary>
    /// Downloads again every loader whose desired build is not cached, stopping at the first
    /// failure. Each loader is unloaded first because LoadAsync throws when a bundle is already
    /// loaded.
    /// </summary>
    IEnumerator _UpgradeAssetBundles(Request req)
    {
        if (manifest == null)
        {
            Debug.LogError("Manifest is null, Upgrade failed!");
            req.NotifyDone(null, false);
            yield break;
        }


        var loaders = GetUncachedLoaders();

        float delta = 1.0f / loaders.Length;
        int idx = 0;
        foreach (var loader in loaders)
        {
            loader.Unload(true);
            Debug.Log("[AssetBundleManager] Start Upgrade ==>" + loader.name);
            var subReq = loader.LoadAsync();

            while (subReq.keepWaiting)
            {
                req.progress = Mathf.Lerp(idx * delta, (idx + 1) * delta, subReq.progress);
                yield return null;
            }

            if (!subReq.success)
            {
                req.NotifyDone(null, false);
                yield break;
            }

            // only for LOAD_ALL
            if (GameRes.actualLoadMode == GameResLoadMode.Release)
            {
                // In Release mode, the freshly downloaded bundle is unloaded again, which leaves
                // it in the download cache but not in memory.
                loader.Unload(true);
            }
            idx++;
        }

        req.NotifyDone(null, true);
    }

    /// <summary>
    /// if the bundle is already loaded
    /// this method will return true and
    /// output the bundle name
    /// </summary>
    /// <returns><c>true</c>, if bundle was containsed, <c>false</c> otherwise.</returns>
    /// <param name="filepath">Filepath.</param>
    public bool Contains(string filepath, out string bundleName)
    {
        bundleName = string.Empty;

        // Asks each loader in key order and returns the first whose bundle lists the path;
        // ContainsAsset throws for any loader that is not loaded.
        foreach (var loaderName in _bundleLoaders.Keys)
        {
            if (_bundleLoaders[loaderName].ContainsAsset(filepath))
            {
                bundleName = loaderName;
                return true;
            }
        }
        return false;
    }

    public bool ContainsBundleLoader(string bundleName)
    {
        return _bundleLoaders.ContainsKey(bundleName);
    }

    public static AssetBundleGroup CreateManager(string manifestName, string[] urls = null)
    {
        // Throws if a group with this name already exists. The new GameObject survives scene loads
        // and is registered under the manifest name.
        if (_dict.ContainsKey(manifestName))
        {
            throw new Exception("Already existed AssetBundleManager named " + manifestName);
        }

        var manager = new GameObject(manifestName + "_AssetBundleManager").AddComponent<AssetBundleGroup>();
        
        manager.SetupManifestConfig(manifestName, urls);
        DontDestroyOnLoad(manager.gameObject);
        _dict.Add(manifestName, manager);
        return manager;
    }

    public static AssetBundleGroup GetManager(string manifestName)
    {
        if (!_dict.ContainsKey(manifestName))
        {
            throw new Exception(string.Format("AssetBundleManager with manifest :{0} ,have not been loaded!", manifestName));
        }
        return _dict[manifestName];
    }

    public static AssetBundleGroup GetOrCreateManager(string manifestName)
    {
        if( _dict.ContainsKey(manifestName))
        {
            return GetManager(manifestName);
        }

        // A group created here gets no URLs, so its manifest is read from StreamingAssets.
        return CreateManager(manifestName);
    }
}
