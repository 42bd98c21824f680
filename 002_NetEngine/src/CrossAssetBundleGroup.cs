/*
 * Wraps the bundle loaders of one AssetBundleGroup manifest in IVirtualBundle wrappers, and drives
 * loading, caching, dirty-version reloading and asset lookup across them. LoadSettingAndManifest,
 * or ReloadManifestIfDirty, must run first. Depending on GameRes.actualLoadMode it loads the
 * manifest, and in Release it also reads a GameResSetting from the manifest's "_meta" bundle.
 * GenerateBundleWrappers then rebuilds _gameBundleLoaders, the map that every later query and bulk
 * operation reads. URLs given per bundle are kept in _delayAssignUrlMap and reapplied each time
 * the wrappers are rebuilt. Long operations run as coroutines and report through
 * AssetBundleGroup.Request objects, with progress split evenly across bundles.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

using System.Linq;
using System.Text;

public class CrossAssetBundleGroup
{   
    /// <summary>
    /// Common surface over one loadable bundle, so callers can treat plain and variant-aware
    /// bundles the same way.
    /// </summary>
    public interface IVirtualBundle
    {
        string fullName { get; }
        AssetBundleGroup.Request LoadAsync();
        AssetBundleGroup.Request ReloadIfDirty( bool unloadAll );
        bool isLoaded { get; }
        void UpdateURL( string[] urls );
        void Unload( bool unloadAll = false );
        void LoadAllAssets();
        bool ContainsAsset( string path );
        UnityEngine.Object LoadAsset( string path, Type type );
        void LoadAssetAsync( string path, Type type, Action<Object> callback );
        bool isCached { get; }
        bool isInternal { get; }
        bool isDirty { get; }
    }

    /// <summary>
    /// Thin pass-through wrapper over one AssetBundleLoader; the only added behavior is the
    /// Direct-mode short cut and the onLoaded hook.
    /// </summary>
    public class BasicBundle : IVirtualBundle
    {
        private AssetBundleLoader _loader;

        /// <summary>
        /// Invoked when LoadAsync completes, and when ReloadIfDirty completes with a non-null
        /// result.
        /// </summary>
        public Action onLoaded;

        public BasicBundle( AssetBundleLoader loader )
        {
            _loader = loader;
        }

        public string fullName
        {
            get
            {
                return _loader.name;
            }
        }

        public AssetBundleLoader rawLoader
        {
            get
            {
                return _loader;
            }
        }

        public AssetBundleGroup.Request LoadAsync()
        {
            // In Direct mode the loader is never touched: the caller gets a request that is
            // already done, with a null result and success true.
            if ( GameRes.actualLoadMode == GameResLoadMode.Direct )
            {
                var req = new AssetBundleGroup.Request();
                req.NotifyDone( null, true );
                return req;
            }

            var subReq = loader.LoadAsync();
            // The callback runs when the load finishes, whatever its result, so onLoaded also
            // fires after a failed load.
            subReq.AddOnDone ( ( obj ) =>
            {
                if ( onLoaded != null )
                {
                    onLoaded ();
                }
            } );
            return subReq;
        }

        public AssetBundleGroup.Request ReloadIfDirty( bool unloadAll )
        {
            // Same Direct-mode short cut as LoadAsync, so no reload is attempted there.
            if ( GameRes.actualLoadMode == GameResLoadMode.Direct )
            {
                var req = new AssetBundleGroup.Request();
                req.NotifyDone( null, true );
                return req;
            }


            var subReq = loader.ReloadIfDirtyAsync( unloadAll );
            // Unlike LoadAsync, onLoaded fires here only when the reload produced a non-null
            // result.
            subReq.AddOnDone ( ( obj ) =>
            {
                if ( obj != null && onLoaded != null )
                {
                    onLoaded ();
                }
            } );
            return subReq;
        }

        protected AssetBundleLoader loader
        {
            get
            {
                return _loader;
            }
        }

        public void UpdateURL( string[] urls )
        {
            loader.UpdateUrl ( urls );
        }

        public bool isInternal
        {
            get
            {
                return loader.isInternal;
            }
        }

        public bool isLoaded
        {
            get
            {
                return loader.isLoaded;
            }
        }

        public void Unload( bool unloadAll = false )
        {
            loader.Unload ( unloadAll );
        }

        public void LoadAllAssets()
        {
            loader.LoadAllAssets ();
        }

        public virtual bool ContainsAsset( string path )
        {
            return loader.ContainsAsset ( path );
        }

        public virtual Object LoadAsset ( string path, Type type )
        {
            return loader.LoadAsset ( path, type );
        }

        public virtual void LoadAssetAsync ( string path, Type type, Action<Object> callback )
        {
            loader.LoadAssetAsync ( path, type, callback );
        }

        public bool isCached
        {
            get
            {
                return loader.IsVersionCached ();
            }
        }

        public bool isDirty
        {
            get
            {
                return loader.IsLoadedVersionDirty ();
            }
        }
    }

    /// <summary>
    /// Bundle wrapper bound to a BundleConfig: callers ask for assets by the config's base srcPath,
    /// and the path is rewritten to the variant's source folder before it reaches the loader.
    /// </summary>
    public class VariantBundle : BasicBundle
    {
        private GameResSetting.BundleConfig _config;
        private string _variant;

        /// <summary>
        /// The variant is the loader name's extension without its dot, e.g. "textures.hd" gives
        /// "hd"; with no extension _variant stays null and the base srcPath is used.
        /// </summary>
        public VariantBundle ( GameResSetting.BundleConfig config, AssetBundleLoader loader ) : base ( loader )
        {
            _config = config;

            var extension = Path.GetExtension ( loader.name );
            if ( !string.IsNullOrEmpty ( extension ) )
            {
                _variant = extension.Substring ( 1 );
            }
        }

        public string activeVariant
        {
            get
            {
                return _variant;
            }
        }

        public string srcPath
        {
            get
            {
                if ( activeVariant == null )
                {
                    return _config.srcPath;
                }

                return _config.GetVariantSrcPath( _variant );
            }
        }

        public string srcPathWithVariant
        {
            get
            {
                if ( activeVariant == null )
                {
                    return _config.srcPath;
                }

                var vCfg = _config.GetVariantConfig ( activeVariant );
                if ( vCfg == null )
                {
                    // An unknown variant is logged and falls back to the unrewritten base path
                    // rather than failing the lookup.
                    Debug.LogError ( "Can not get variant config by name :" + activeVariant );
                    return _config.srcPath;
                }

                var path = _config.GetVariantSrcPath ( activeVariant );
                if (vCfg.textureScale == 1.0f )
                {
                    return path;
                }

                return path + "@" + activeVariant;
            }
        }

        /// <summary>
        /// String.Replace swaps every occurrence of the base srcPath, not only a leading one; a
        /// path that lacks srcPath passes through unchanged.
        /// </summary>
        private string GetPathWithVariant ( string path )
        {
            return path.Replace ( _config.srcPath, srcPathWithVariant );
        }

        public override bool ContainsAsset( string path )
        {
            // Only paths under the config's base srcPath can belong to this bundle; the prefix
            // test keeps unrelated paths from reaching the rewrite.
            if (!path.StartsWith ( _config.srcPath ) )
            {
                return false;
            }

            return loader.ContainsAsset ( GetPathWithVariant ( path ) );
        }
         
        public override Object LoadAsset ( string path, Type type )
        {
            // No prefix check is made here, so LoadAsset and LoadAssetAsync trust callers to pass
            // paths that ContainsAsset has accepted.
            path = GetPathWithVariant ( path );

            return loader.LoadAsset ( path, type );            
        }

        public override void LoadAssetAsync ( string path, Type type, Action<Object> callback )
        {
            path = GetPathWithVariant ( path );

            loader.LoadAssetAsync ( path, type, callback );
        }
    }

    public class SplitAssetBundleMap
    {
        private string _assetBundleName;
        /// <summary>
        /// The list field initializer has already run before this body, so AddRange has a list to
        /// copy the given names into.
        /// </summary>
        public SplitAssetBundleMap( string assetbundleName, string[] splitedAssetBundleNames )
        {
            _assetBundleName = assetbundleName;
            _splitedAssetBundleNames.AddRange( splitedAssetBundleNames );
        }

        private List<string> _splitedAssetBundleNames = new List<string>();
        public List<string> splitedAssetBundleNames
        {
            get { return _splitedAssetBundleNames; }
        }
    }

    private AssetBundleGroup _bundleGroup;
    private GameResSetting _setting;

    /// <summary>
    /// Used only in log and exception messages.
    /// </summary>
    private string _manifestName;
    /// <summary>
    /// Variant preference list passed to LoadManifest and GetPreferVariant on the next manifest
    /// load.
    /// </summary>
    private string[] _variants;
    /// <summary>
    /// Set by SetVariants and cleared once a manifest load finishes, so a variant change makes
    /// IsManifestDirty true until the next reload.
    /// </summary>
    private bool _variantsDirty;

    /// <summary>
    /// Wrappers keyed by bundle name, rebuilt wholesale by GenerateBundleWrappers; smart-build
    /// configs contribute one entry per full variant loader name, other configs one entry under the
    /// config's bundle name.
    /// </summary>
    private Dictionary<string,IVirtualBundle> _gameBundleLoaders = new Dictionary<string, IVirtualBundle>();
    /// <summary>
    /// Filled by RebuildMainAssetBundleSettings from the loaded GameResSetting.
    /// </summary>
    private Dictionary<string, string> _mainAssetBundleNameToVariant = new Dictionary<string, string>();
    private Dictionary<string, GameResSetting.BundleConfig> _mainAssetBundleNameToSetting = new Dictionary<string, GameResSetting.BundleConfig>();
    /// <summary>
    /// Lookup form of _variants; GetAssetBundleNameWithoutVariant compares Path.GetExtension
    /// results, leading dot included, against it.
    /// </summary>
    private HashSet<string> _variantsSet = new HashSet<string>();
    /// <summary>
    /// Per full bundle name, the latest URLs handed to UpdateURL, kept so they survive wrapper
    /// rebuilds and can reach loaders that do not exist yet.
    /// </summary>
    private Dictionary<string, string[]> _delayAssignUrlMap = new Dictionary<string, string[]>();

    public CrossAssetBundleGroup ( string manifestName )
    {
        _manifestName = manifestName;
        _bundleGroup = AssetBundleGroup.GetOrCreateManager ( manifestName );
    }

    /// <summary>
    /// Reads the global mode on every access, so a mode change takes effect on the next query.
    /// </summary>
    static GameResLoadMode actualLoadMode
    {
        get
        {
            return GameRes.actualLoadMode;
        }
    }

    public void SetVariants ( string[] variants )
    {
        _variants = variants;
        _variantsDirty = true;
        // A null variant list becomes an empty set, so no extension is treated as a variant
        // suffix.
        if ( variants != null )
        {
            _variantsSet = new HashSet<string> ( variants );    
        }
        else
        {
            _variantsSet = new HashSet<string> ();                
        }
    }

    public bool IsManifestLoaded
    {
        get
        {
            // Only Release and LocalSimulation load a real manifest; every other mode reports it
            // as loaded.
            if ( actualLoadMode == GameResLoadMode.Release
                || actualLoadMode == GameResLoadMode.LocalSimulation )
            {
                return _bundleGroup.isManifestLoaded;
            }

            return true;
        }
    }

    public bool IsManifestDirty
    {
        get
        {
            // Direct mode never needs a reload; otherwise a pending variant change counts as dirty
            // even when the manifest version is current.
            if ( actualLoadMode == GameResLoadMode.Direct )
            {
                return false;
            }

            return _variantsDirty || _bundleGroup.manifestLoader.IsLoadedVersionDirty ();
        }
    }

    public bool isManifestCached
    {
        get
        {
            if ( actualLoadMode == GameResLoadMode.Direct )
            {
                return true;
            }

            return _bundleGroup.manifestLoader.IsVersionCached ();
        }
    }

    public bool isManifestInternal
    {
        get
        {
            if ( actualLoadMode == GameResLoadMode.Direct )
            {
                return true;
            }

            return _bundleGroup.manifestLoader.isInternal;
        }
    }

    public bool shouldManifestDownload
    {
        get
        {
            // True only when the manifest is neither in the download cache nor internal; both
            // checks are true in Direct mode, so it is false there.
            return !isManifestCached && !isManifestInternal;
        }
    }

    public bool shouldAssetBundlesDownload
    {
        get
        {
            // Stops at the first bundle that is neither cached nor internal and logs its name; an
            // empty wrapper map gives false.
            foreach ( string bundleName in _gameBundleLoaders.Keys )
            {
                var loaderEntry = _gameBundleLoaders[bundleName];

                if ( !loaderEntry.isCached && !loaderEntry.isInternal )
                {                    
                    Debug.LogFormat ( "Shoud Download: bundleName = {0}", bundleName );
                    return true;
                }
            }

            return false;
        }
    }

    public AssetBundleGroup.Request ReloadManifestIfDirty()
    {
        var req = new AssetBundleGroup.Request();
        // UnloadManifest must come before LoadSettingAndManifest, which throws if the manifest
        // still counts as loaded.
        if ( IsManifestDirty )
        {
            Debug.LogFormat ( "[CrossAssetBundleGroup]Manifest [{0}] Dirty,Reload it,runningVersion = {1},desiredVersion = {2}",
                _manifestName, _bundleGroup.manifestLoader.runningVersion, _bundleGroup.manifestLoader.desiredVersion );
            _bundleGroup.UnloadManifest ();
            LoadSettingAndManifest ( () =>
            {
                req.NotifyDone ( null, IsManifestLoaded );
            } );
        }
        else
        {
            // Direct mode never reports dirty, so the settings read and wrapper rebuild happen on
            // this branch instead.
            if ( actualLoadMode == GameResLoadMode.Direct )
            {
                LoadResSettingInEditor ();
                GenerateBundleWrappers (); 
            }

            Debug.LogFormat ( "[CrossAssetBundleGroup] Manifest [{0}] is Well,version = {1}",
                 _manifestName, _bundleGroup.manifestLoader.runningVersion );
            // Completes synchronously on this branch, with success equal to IsManifestLoaded.
            req.NotifyDone ( null, IsManifestLoaded );
        }

        return req;
    }

    public void UpdateURL ( string[] urls )
    {
        _bundleGroup.manifestLoader.UpdateUrl ( urls );
    }

    public void UpdateVersion ( int version )
    {
        _bundleGroup.manifestLoader.UpdateVersion ( version );
    }

    string GetAssetBundleNameWithoutVariant ( string assetBundleFullName )
    {
        // Strips a known variant extension, e.g. "ui.hd" gives "ui" when ".hd" is in the set;
        // GetFileNameWithoutExtension also drops any directory part.
        string extendStr = Path.GetExtension ( assetBundleFullName );
        if ( _variantsSet.Contains ( extendStr ) )
        {
            return Path.GetFileNameWithoutExtension ( assetBundleFullName );               
        }

        return assetBundleFullName;
    }

    public void UpdateURL( string assetBundleFullName, string[] urls )
    {
        // The wrapper is updated at once only if the entry under the stripped name has exactly
        // this full name.
        var pureName = GetAssetBundleNameWithoutVariant ( assetBundleFullName );
        if ( _gameBundleLoaders.ContainsKey ( pureName ) )
        {
            var loader = _gameBundleLoaders [ pureName ];
            if ( loader.fullName == assetBundleFullName )
            {
                loader.UpdateURL ( urls );
            }
        }

        // The URLs are always recorded as well, so ApplyURLs and the Release meta-bundle load can
        // apply them after later rebuilds.
        if ( _delayAssignUrlMap.ContainsKey ( assetBundleFullName ) )
        {
            _delayAssignUrlMap [ assetBundleFullName ] = urls;
        }
        else
        {
            _delayAssignUrlMap.Add ( assetBundleFullName, urls );
        }
    }

    /// <summary>
    /// Called at the end of every wrapper rebuild, because the fresh wrappers start with whatever
    /// URLs their loaders already had.
    /// </summary>
    private void ApplyURLs ()
    {
        foreach ( var key in _gameBundleLoaders.Keys )
        {
            var loader = _gameBundleLoaders [ key ];
            if ( _delayAssignUrlMap.ContainsKey ( loader.fullName ) )
            {
                loader.UpdateURL( _delayAssignUrlMap [ loader.fullName ] ); 
            }
        }
    }

    public void LoadSettingAndManifest ( Action onDone )
    {
        // Guards against a second load; in modes other than Release and LocalSimulation this
        // always throws, because IsManifestLoaded is always true there.
        if ( IsManifestLoaded )
        {
            throw new Exception ( _manifestName + " already loaded" );
        }

        // Takes a snapshot of _variants when the coroutine starts, so a SetVariants call during
        // the load does not change this run's fallback list.
        _bundleGroup.StartCoroutine ( _LoadSettingAndManifest( _variants, onDone ) );
    }

    IEnumerator _LoadSettingAndManifest ( string[] variantsFallback, Action onDone )
    {
        if ( actualLoadMode == GameResLoadMode.Direct
            || actualLoadMode == GameResLoadMode.LocalSimulation )
        {
            LoadResSettingInEditor ();
        }

        if ( actualLoadMode == GameResLoadMode.LocalSimulation )
        {
            RegManifestURLForLocalSimulation ();
        }

        if ( actualLoadMode == GameResLoadMode.Release 
            || actualLoadMode == GameResLoadMode.LocalSimulation)
        {
            yield return _bundleGroup.LoadManifest ( variantsFallback );
        }

        if ( actualLoadMode == GameResLoadMode.LocalSimulation )
        {
            RegUrlsForLocalSimulation ( _bundleGroup.manifest );
        }

        // Only Release reads the GameResSetting from a bundle; in other modes _setting keeps
        // whatever value it already had.
        if ( actualLoadMode == GameResLoadMode.Release )
        {
            // The meta bundle name is the manifest name plus "_meta", lower-cased, e.g. "Main"
            // gives "main_meta".
            var settingName = _bundleGroup.manifestName + "_meta";
            settingName = settingName.ToLower();
            if ( _bundleGroup.ContainsBundleLoader ( settingName ) )
            {
                var settingLoader = _bundleGroup.GetBundleLoader( settingName );
                // The meta loader is not among the wrappers, so any delayed URLs for it are
                // applied by hand before loading.
                if ( _delayAssignUrlMap.ContainsKey ( settingName ) )
                {
                    settingLoader.UpdateUrl( _delayAssignUrlMap [ settingName ] ); 
                }

                if ( !settingLoader.isLoaded )
                {
                    yield return settingLoader.LoadAsync ();
                }

                // 检查版本号
                if ( settingLoader.IsLoadedVersionDirty() )
                {
                    // Reloads with unloadAll true, so objects from the old meta version are
                    // dropped too.
                    yield return settingLoader.ReloadIfDirtyAsync ( true );
                }

                if ( settingLoader.isLoaded )
                {
                    var assets = settingLoader.LoadAllAssets ();
                    foreach ( var asset in assets )
                    {
                        // Each GameResSetting asset found overwrites _setting, so with several the
                        // last one wins.
                        if (asset is GameResSetting )
                        {
                            _setting = asset as GameResSetting;
                        }
                    }

                    // Unloads with false, so the GameResSetting object just taken stays usable
                    // after the bundle is released.
                    settingLoader.Unload ( false );

                    if ( _setting == null )
                    {
                        Debug.LogError ( "Cant not load GameResSetting:" + settingName + ":" + settingLoader.GetAllAssetNames () [ 0 ] );
                    }
                    else
                    {
                       RebuildMainAssetBundleSettings ( variantsFallback );                                                     
                    }
                }
            }
        }

        // Runs on every path, even when the meta bundle was missing, so the wrappers always match
        // the current manifest before onDone fires.
        GenerateBundleWrappers ();
        _variantsDirty = false;        
        onDone ();
    }

    /// <summary>
    /// Maps each configured bundle to its preferred variant and to its config; Dictionary.Add
    /// throws if two configs share a bundle name.
    /// </summary>
    private void RebuildMainAssetBundleSettings( string[] variantsFallback )
    {
        _mainAssetBundleNameToVariant.Clear();
        _mainAssetBundleNameToSetting.Clear();

        foreach ( var c in _setting.assetBundlePaths )
        {
            var variant = c.GetPreferVariant ( variantsFallback );
            _mainAssetBundleNameToVariant.Add ( c.assetbundleName, variant );
            _mainAssetBundleNameToSetting.Add ( c.assetbundleName, c );               
        }
    }

    private void RegUrlsForLocalSimulation ( AssetBundleGroup.AssetBundleManifestWrapper manifest )
    {
        var allBundles = manifest.GetAllAssetBundles();
        foreach ( var b in allBundles )
        {
            RegBundleURLForLocalSimulation ( b );
        }
    }

    private void RegBundleURLForLocalSimulation( string bundleName )
    {
    }

    private void RegManifestURLForLocalSimulation ()
    {
    }

    void LoadResSettingInEditor ()
    {
    }

    void GenerateBundleWrappers ()
    {
        // Rebuilt from scratch, so wrappers handed out earlier are no longer reachable through
        // this group.
        _gameBundleLoaders.Clear ();
        if ( _setting == null )
        {
            // All assetbundle wrapper
            var bundles = _bundleGroup.GetAllBundleLoaders();
            foreach( var b in bundles )
            {
                var wrapper = new BasicBundle ( b );
                _gameBundleLoaders.Add( b.name, wrapper );
            }
        }
        else
        {
            foreach( var c in _setting.assetBundlePaths )
            {
                // Smart-build configs match every loader named "<bundle>@...", e.g. "ui" collects
                // "ui@hd" and "ui@sd", each wrapped and keyed by its full name.
                if (c.smartBuild)
                {
                    var bundles = _bundleGroup.GetBundleLoadersWithPrefix ( c.assetbundleName + "@" );
                    foreach( var vL in bundles )
                    {
                        var wrapper = new VariantBundle ( c, vL );
                        _gameBundleLoaders.Add( vL.name, wrapper );
                    }
                }
                else
                {
                    // A non-smart config maps to the single loader found by its main name, keyed
                    // by the config's name.
                    var aLoader = _bundleGroup.GetBundleLoaderWithMainName ( c.assetbundleName );
                    var wrapper = new VariantBundle ( c, aLoader );
                    _gameBundleLoaders.Add( c.assetbundleName, wrapper );
                }
            }
        }

        ApplyURLs ();
    }

    public string[] GetAllBundleNames()
    {
        return _gameBundleLoaders.Keys.ToArray ();
    }

    public bool ContainsBundle ( string bundleName )
    {
        return _gameBundleLoaders.ContainsKey ( bundleName );
    }

    public bool ContainsAsset ( string assetPath )
    {
        // Resolves the asset's bundle by name and accepts it only if that name is a key of the
        // wrapper map.
        var bundleName = AssetBundleLoader.FindAssetBundleName( assetPath );
        return bundleName != null && _gameBundleLoaders.ContainsKey ( bundleName );
    }

    public bool CheckIsAllAssetBundlesCached()
    {
        // Returns true for an empty map.
        foreach ( var bundleLoader in _gameBundleLoaders.Values )
        {
            if ( !bundleLoader.isCached )
            {
                return false;
            }
        }

        return true;
    }

    public IVirtualBundle[] GetUncachedBundles()
    {
        // Filters wrappers, so duplicates under different keys would both appear; the name variant
        // below returns the matching keys instead.
        return _gameBundleLoaders.Values.Where ( ( arg ) => !arg.isCached ).ToArray ();
    }

    public string[] GetUncachedBundleNames()
    {
        return _gameBundleLoaders.Keys.Where ( ( arg ) => !_gameBundleLoaders[arg].isCached ).ToArray ();
    }

    public bool HasUncachedBundles()
    { 
        return GetUncachedBundles ().Length > 0;
    }

    public AssetBundleGroup.Request CacheAllAssetBundles()
    {
        var req = new AssetBundleGroup.Request();
        _bundleGroup.StartCoroutine ( _CacheAllAssetBundles( req ) );
        return req;
    }

    IEnumerator _CacheAllAssetBundles( AssetBundleGroup.Request req )
    {
        var bundles = GetUncachedBundles();
        if ( bundles.Length == 0 )
        {
            Debug.Log ( "No AssetBundles Need to be cache" );
            req.NotifyDone ( null, true );
            yield break;
        }

        // Each bundle gets an equal slice of the overall progress, e.g. with four bundles, bundle
        // index 2 at half progress reports Lerp(0.5, 0.75, 0.5) = 0.625.
        var intervalProgress = 1.0f / bundles.Length; 
        int index = 0;
        foreach( var bd in bundles )
        {
            // A loaded bundle is unloaded first, so LoadAsync runs through the loader again
            // instead of returning the loaded copy.
            if ( bd.isLoaded )
            {
                bd.Unload ();
            }
            var subReq = bd.LoadAsync ();
            while ( !subReq.isDone )
            {
                var fromProgress = intervalProgress* index;
                var toProgress = fromProgress + intervalProgress ;

                req.progress = Mathf.Lerp ( fromProgress, toProgress, subReq.progress );
                yield return null;
            }
            index++;
        }

        req.NotifyDone ( null,  true );
    }

    public IVirtualBundle[] GetDirtyBundles()
    {
        // Distinct drops repeat references to the same wrapper instance.
        return _gameBundleLoaders.Values.Where( ( arg ) => arg.isDirty ).Distinct().ToArray ();
    }

    /// <summary>
    /// Depth-first walk over manifest dependencies that returns only those that are themselves in
    /// allBundles, deepest first, so each bundle follows its dependencies.
    /// </summary>
    List<IVirtualBundle> GetDependBundles ( 
        IVirtualBundle current, 
        Dictionary< string, IVirtualBundle > allBundles,
        HashSet<string> checkedNames )
    {
        // Marking the current name before recursing stops cycles and repeat visits within one
        // walk.
        checkedNames.Add ( current.fullName );
        List<IVirtualBundle> result = new List<IVirtualBundle> ();
        var dependNames = _bundleGroup.manifest.manifest.GetAllDependencies ( current.fullName );
        foreach( var dName in dependNames )
        {
            if ( allBundles.ContainsKey ( dName ) && !checkedNames.Contains ( dName ) )
            {
                var dependBundle = allBundles [ dName ];
                // Nested dependencies are added before the bundle they support, e.g. A→B→C with
                // all three dirty gives [C, B] for A.
                var nestedDepends = GetDependBundles ( dependBundle, allBundles, checkedNames );
                result.AddRange ( nestedDepends );
                result.Add ( dependBundle );
            }
        }

        return result.Distinct().ToList ();
    }

    /// <summary>
    /// Orders dirty bundles so every bundle comes after its dirty dependencies; allBundles.Add
    /// throws if two bundles share a full name.
    /// </summary>
    IVirtualBundle[] SortDirtyBundles( IVirtualBundle[] bundles )
    {
        List<IVirtualBundle> result = new List<IVirtualBundle> ();
        HashSet<IVirtualBundle> alreadyAdded = new HashSet<IVirtualBundle> ();

        Dictionary<string, IVirtualBundle>allBundles = new Dictionary<string, IVirtualBundle> ();
        foreach ( var b in bundles )
        {
            allBundles.Add ( b.fullName, b );
        }

        foreach( var b in bundles )
        {
            // Only bundles pulled in as dependencies are recorded here, so a bundle already
            // emitted as a top-level entry can be emitted again later as a dependency.
            if ( alreadyAdded.Contains( b ) )
            {
                continue;
            }

            var dependBundles = GetDependBundles ( b, allBundles, new HashSet<string> () );
            foreach ( var db in dependBundles )
            {
                alreadyAdded.Add ( db );
                result.Add ( db );
            }
            result.Add ( b );
        }

        // Distinct keeps the first occurrence, e.g. input [B, A] with B→C and A→B gives [C, B, C,
        // B, A], which collapses to [C, B, A].
        return result.Distinct ().ToArray ();
    }

    public bool TryLoadAsset ( string fullPath, Type type, out Object result )
    {
        result = null;
        // The membership check comes first, so the dictionary lookup below cannot miss.
        if ( !ContainsAsset ( fullPath ) )
        {
            return false;
        }

        var bundleName = AssetBundleLoader.FindAssetBundleName ( fullPath );
        
        result = _gameBundleLoaders [ bundleName ].LoadAsset( fullPath, type );
        // Also false when the bundle holds no matching asset, which leaves result null.
        return result != null;
    }

    public void LoadAssetAsync( string fullPath, Type type, Action<Object> onDone )
    {
        if ( !ContainsAsset ( fullPath ) )
        {
            // Unknown assets complete at once, synchronously, with a null result.
            onDone ( null );
            return;
        }

        var bundleName = AssetBundleLoader.FindAssetBundleName ( fullPath );
        _gameBundleLoaders [ bundleName ].LoadAssetAsync ( fullPath, type, onDone );
    }

    public Object LoadAsset ( string fullPath, Type type )
    {
        Object result = null;
        TryLoadAsset ( fullPath, type, out result );
        return result;
    }

    void AssertBundleExist( string bundleName )
    {
        if ( !_gameBundleLoaders.ContainsKey ( bundleName ) )
        {
            // The exception text lists every current key, to show what names the group actually
            // knows.
            StringBuilder _builder = new StringBuilder();
            _builder.AppendLine ( "Bundle Loader not existed:" + bundleName + ",current loader:" );
            foreach( var name in _gameBundleLoaders.Keys )
            {
                _builder.AppendLine ( name + "," );
            }
            throw new Exception ( _builder.ToString () );
        }
    }


    public AssetBundleGroup.Request LoadBundleAsync ( string bundleName )
    {
        AssertBundleExist ( bundleName );

        var bundle = _gameBundleLoaders [ bundleName ];
        return bundle.LoadAsync ();
    }

    public void UnloadBundle( string bundleName, bool all = false )
    {
        // Unknown names are ignored rather than treated as an error.
        if ( !_gameBundleLoaders.ContainsKey ( bundleName ) )
        {
            return;
        }

        _gameBundleLoaders [ bundleName ].Unload ( all );
    }

    public AssetBundleGroup.Request ReloadAllDirtyBundles()
    {
        AssetBundleGroup.Request req = new AssetBundleGroup.Request();
        // Runs on GameRes's coroutine runner, not on _bundleGroup as the manifest and caching
        // coroutines do.
        GameRes.RunCoroutine ( _ReloadAllDirtyBundles ( req ) );
        return req;
    }

    public IEnumerator _ReloadAllDirtyBundles ( AssetBundleGroup.Request req )
    {
        // Step 1 : get all dirty Bundle
        var bundles = GetDirtyBundles();
        if ( bundles.Length == 0 )
        {
            req.NotifyDone ( null, true );
            yield break;
        }

        // Reloading in dependency order brings each dependency's new version in before the bundles
        // that need it.
        bundles = SortDirtyBundles ( bundles );

        // Step 3 
        var intervalProgress = 1.0f / bundles.Length; 
        int index = 0;
        foreach( var bd in bundles )
        {
            // Reloads with unloadAll false, so objects already taken from the old version stay
            // alive.
            var subReq = bd.ReloadIfDirty ( false );
            while ( !subReq.isDone )
            {
                var fromProgress = intervalProgress* index;
                var toProgress = fromProgress + intervalProgress;

                req.progress = Mathf.Lerp ( fromProgress, toProgress, subReq.progress );
                yield return null;
            }

            if ( subReq.success )
            {
                index++;
            }
            else
            {
                // The first failed reload ends the whole pass with success false; bundles after it
                // are left as they were.
                req.NotifyDone ( null, false );
                yield break;
            }
        }

        req.NotifyDone ( null, true );
    }

    public AssetBundleGroup.Request LoadAllBundlesAsync()
    {
        var req = new AssetBundleGroup.Request ();
        GameRes.RunCoroutine ( _LoadAllBundlesAsync ( ( progress ) =>
         {
             req.progress = progress;
         }, ( success ) =>
         {
             req.NotifyDone ( null, success );
         } ) );

        return req;
    }

    public bool IsBundleLoaded ( string bundleName )
    {
        if ( !_gameBundleLoaders.ContainsKey ( bundleName ) )
        {
            return false;
        }

        return _gameBundleLoaders [ bundleName ].isLoaded;
    }

    IEnumerator _LoadAllBundlesAsync( Action<float> onProgress, Action<bool> onDone )
    {
        // An empty group reports success without reporting any progress.
        if ( _gameBundleLoaders.Count == 0 )
        {
            onDone ( true );
            yield break;
        }

        var intervalProgress = 1.0f / _gameBundleLoaders.Count;
        int index = 0;
        bool success = true;
        foreach ( var bundleWrapper in _gameBundleLoaders.Values )
        {
            // Bundles already loaded are skipped without advancing index, but the slices are still
            // sized on the full count, e.g. four bundles with two loaded report at most 0.5 before
            // onDone.
            if ( bundleWrapper.isLoaded )
            {
                continue;
            }

            var subReq = bundleWrapper.LoadAsync();
            while ( !subReq.isDone )
            {
                onProgress(  Mathf.Lerp ( index * intervalProgress, ( index + 1 ) * intervalProgress, subReq.progress ) );
                yield return null;
            }
            // A final report after the request finishes, so the slice's end value is sent even
            // when isDone was true on the first check.
            onProgress(  Mathf.Lerp ( index * intervalProgress, ( index + 1 ) * intervalProgress, subReq.progress ) );
            // Keeps going after a failure; the overall result is true only if every bundle that
            // was attempted succeeded.
            success = success && subReq.success;
            index++;
        }

        onDone ( success );
    }

    public void UnloadAllBundles()
    {
        // Always unloads with true; the overload below lets the caller choose.
        foreach ( var loader in _gameBundleLoaders.Values )
        {
            loader.Unload ( true );
        }
    }

    public void UnloadAllBundles( bool unloadAll )
    {
        foreach ( var loader in _gameBundleLoaders.Values )
        {
            loader.Unload( unloadAll );
        }        
    }

    public void LoadAllAssets()
    {
        foreach ( var loader in _gameBundleLoaders.Values )
        {
            loader.LoadAllAssets();
        }
    }
}
