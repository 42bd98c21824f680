/*
 * A build settings asset created from the editor's Build/ResSetting menu entry. It lists the
 * source folders to pack into asset bundles, each with optional variants. It also gives the output
 * location and the manifest name. BundleConfig chooses a variant from a priority list and resolves
 * that variant's source folder and settings.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Build/ResSetting")]
public class GameResSetting : ScriptableObject
{
    public ResMode mode;

    public bool enableGUIDCache;
    public string GUIDCacheAssetTypes;
    
    public bool customBuilder;
    public string customBuildClassName;

    [SerializeField]
    string _manifestName;
    [SerializeField]
    string _output = "GameBuild/assetbundles";

    public List<BundleConfig> assetBundlePaths = new List<BundleConfig>();

    public string GetOutputPath(string buildTarget)
    {
        // With _output "GameBuild/assetbundles", buildTarget "Android" and manifest "main", this
        // returns "GameBuild/assetbundles/Android/main".
        return string.Format("{0}/{1}/{2}",
           _output, buildTarget, _manifestName);
    }

    public string manifestName
    {
        get
        {
            return _manifestName;
        }
    }

    [System.Serializable]
    public enum MaxAtlasSize
    {
        Default = 0,
        S2048 = 1,
        S1024 = 2,
    }

    [System.Serializable]
    public class BundleVariant
    {
        [SerializeField]
        string _srcPath;    //有可能会选择比上一层级更深的一个目录(assetPath),所以非必要配置
        [SerializeField]
        string _variant;
        [SerializeField]
        float _textureScale = 0.0f;
        [SerializeField]
        MaxAtlasSize _maxAtlasSize = MaxAtlasSize.Default;


        public float textureScale
        {
            get
            {
                return _textureScale;
            }
        }

        public string variant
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
                return _srcPath;
            }
        }

        public MaxAtlasSize maxAtlasSize
        {
            get
            {
                return _maxAtlasSize;
            }
        }
    }

    [System.Serializable]
    public class BundleConfig
    {
        [SerializeField]
        BundleVariant[] _variants;

        /// <summary>
        /// 路径必须以Asset开始
        /// Asset/xx/xx
        /// </summary>
        public string srcPath = string.Empty;

        [SerializeField]
        string outputName = string.Empty;

        public bool smartBuild = false;

        public string assetbundleName
        {
            get
            {
      
                return outputName;
            }
            set
            {
                outputName = value;
            }
        }

        public bool hasVariant
        {
            get
            {
                // Treats a null array and an empty array the same way, as having no variants.
                return _variants!=null && _variants.Length>0;
            }
        }

        /// <summary>
        /// Returns null when the bundle has no variants or no fallback list is given. Otherwise it
        /// returns the first fallback entry that matches a variant name.
        /// </summary>
        public string GetPreferVariant(string[] variantFallback)
        {
            if(hasVariant == false)
            {
                return null;
            }

            if(variantFallback == null)
            {
                return null;
            }

            // The fallback list sets the priority, not the order of the variants. With variants
            // {hd, sd} and fallback [uhd, sd, hd], the result is "sd".
            foreach(var f in variantFallback)
            {
                foreach(var v in _variants)
                {
                    if(v.variant == f)
                    {
                        return f;
                    }
                }
            }
            return null;
            
        }

        /// <summary>
        /// Resolves the folder for a variant. It uses the variant's own srcPath if one is set, and
        /// falls back to the bundle's srcPath when that is empty or no variant matches.
        /// </summary>
        public string GetVariantSrcPath(string variant)
        {
            // This loop and the one in GetVariantConfig read the variants array without a null
            // check, so callers should first confirm hasVariant.
            foreach(var v in variants)
            {
                if(v.variant == variant)
                {
                    if(!string.IsNullOrEmpty(v.srcPath))
                    {
                        return v.srcPath;
                    }
                    else
                    {
                        return srcPath;
                    }
                }
            }

            return srcPath;
        }

        /// <summary>
        /// Returns the variant's whole settings object, or null when no variant has that name.
        /// </summary>
        public BundleVariant GetVariantConfig(string variant)
        {
            foreach (var v in _variants)
            {
                if (v.variant == variant)
                {
                    return v;
                }
            }
            return null;
        }

        public BundleVariant[] variants
        {
            get
            {
                return _variants;
            }
        }
    }

    public enum ResMode
    {
        ServerOnly,
        InternalOnly,
        Both,
    }
}
