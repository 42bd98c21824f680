/*
 * Holds named colors edited as two parallel arrays and serves them through a dictionary rebuilt
 * after each load. The first Palette enabled becomes the static instance that Pick, PickHex and
 * colorKeys read; later ones log an error and are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// color set up for game
/// </summary>
[CreateAssetMenu(menuName = "Palete/Create")]
public class Palette : ScriptableObject, ISerializationCallbackReceiver
{
    [SerializeField]
    string[] _keys;
    [SerializeField]
    Color[] _colors;

    static Palette _instance;

    Dictionary<string, Color> _colorMap = new Dictionary<string, Color>();

    public void OnAfterDeserialize()
    {
        _colorMap.Clear();
        // Pairs keys and colors by index. A duplicate key throws, and so does a colors array
        // shorter than keys.
        for (int i = 0; i < _keys.Length; i++)
        {
            _colorMap.Add(_keys[i], _colors[i]);
        }
    }

    public void OnBeforeSerialize()
    {

    }

    public Color this[string index]
    {
        get
        {
            return _colorMap[index];
        }
        set
        {
            // OnBeforeSerialize writes nothing back, so values set here live only in the map and
            // are replaced at the next load.
            _colorMap[index] = value;
        }
    }

    void OnEnable()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogError("Already has Palette instance. Ingore");
            return;
        }

        Debug.LogWarning("Palette enable");
        _instance = this;
    }

    static public Palette Instance
    {
        get
        {
            if (_instance == null)
            {
                throw new System.Exception("Palette not found. Should be created");
            }

            return _instance;
        }
    }

    static public Color Pick(string colorName)
    {
        if (!Instance._colorMap.ContainsKey(colorName))
        {
            throw new System.Exception("Can not find color with name = " + colorName);
        }

        return Instance._colorMap[colorName];
    }

    static public string PickHex(string colorName)
    {
        Color color = Pick(colorName);
        // Gives RGB only, with no alpha and no '#': pure red gives "FF0000".
        return ColorUtility.ToHtmlStringRGB(color);
    }

    static public string[] colorKeys
    {
        // Returns a copy, so callers cannot change the stored keys.
        get { return Instance._keys.ToArray(); }
    }
}
