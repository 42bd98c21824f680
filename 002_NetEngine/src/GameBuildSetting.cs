/*
 * Build-time settings held in one ScriptableObject asset named "buildSetting", loaded lazily from
 * Resources and exposed through static properties. Every static getter and setter works on that
 * one shared instance. If the asset cannot be found, Instance stays null and every accessor
 * throws. versionCode and appShortVersion derive their values by splitting appVersion on dots.
 */
using System;
using UnityEngine;

[CreateAssetMenu( menuName = "Build/Setting"  )]
public class GameBuildSetting : ScriptableObject
{
    private static GameBuildSetting _instance;

    [SerializeField]
    private bool _development;

    [SerializeField]
    private bool _connectProfiler;
    
    [SerializeField]
    private bool _forceUpdate;

    [SerializeField]
    private string _mode = "dev";

    [SerializeField]
    private string _channel = "main";

    [SerializeField]
    private string _appVersion = "1.0.0.0"; 

    public static GameBuildSetting Instance
    {
        get
        {
            // While the asset is missing, each access tries Resources.Load again instead of
            // caching the null.
            if ( _instance == null )
            {
                _instance = Resources.Load<GameBuildSetting>(
                    "buildSetting"
                );
            }

            return _instance;
        }
    }

    public static string mode
    {
        get
        {
            return Instance._mode;
        }

        // Writes to the loaded instance, so every later reader in this run sees the new value.
        set
        {
            Instance._mode = value;
        }
    }

    public static bool development
    {
        get
        {
            return Instance._development;
        }

        set
        {
            Instance._development = value;
        }
    }

    public static bool connectProfiler
    {
        get
        {
            return Instance._connectProfiler;
        }

        set
        {
            Instance._connectProfiler = value;
        }
    }

    public static string appVersion
    {
        get
        {
            return Instance._appVersion;
        }

        set
        {
            Instance._appVersion = value;
        }
    }

    public static int versionCode
    {
        get
        {
            string[] items = appVersion.Split ( '.' );
            if (items.Length < 4)
            {
                return 0;
            }
            return int.Parse ( items [ 3 ] );
        }
    }

    public static string appShortVersion
    {
        get
        {
            string[] items = appVersion.Split ( '.' );
            if (items.Length >= 3 )
            {
                return string.Format ( "{0}.{1}.{2}", items );
            }

            // Fewer than three parts cannot make a short version, so this throws instead of
            // returning a partial value.
            throw new Exception ( "Can not parse short version from :" + appVersion );
        }
    }

    public static string channel
    {
        get
        {
            return Instance._channel;
        }

        set
        {
            Instance._channel = value;
        }
    }
    
    public static bool forceUpdate
    {
        get
        {
            return Instance._forceUpdate;
        }

        set
        {
            Instance._forceUpdate = value;
        }
    }
}
