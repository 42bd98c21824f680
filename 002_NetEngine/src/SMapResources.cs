/*
 * Static registry of atlases by name, sprite lookups in the "tiles", "items" and "blocks" atlases,
 * and a sprite cache in front of runtimeLoader.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SMapResources {

	private static Dictionary<string, AtlasSetting> _atlas = new Dictionary<string, AtlasSetting>();

	private static string AssetsRoot = "Assets/";
	private static string SMapAssetsRoot = "Assets/SMap/";
	private static string SMapUserDataRoot = "Assets/SMap/UserData/";

    public static System.Func<string, Sprite> runtimeLoader;

	public static void RegAtlas (AtlasSetting setting) {
		if (setting == null) {
			return;
		}
		// A null setting is ignored, and a setting with a name already registered replaces the old
		// one.
		if (!_atlas.ContainsKey (setting.name)) {
			_atlas.Add (setting.name, setting);
		} else {
			_atlas [setting.name] = setting;
		}

	}

	public static AtlasSetting GetAtlas (string name) {
		// The Dictionary indexer throws KeyNotFoundException when no atlas with this name is
		// registered.
		return _atlas[name];
	}

	public static AtlasSetting GetAtlas(Texture2D tex)
	{
		return GetAtlas(tex.name);
	}

	public static Sprite FindTileSprite (int typeID, int index) {

		//if changed here, remember change pixel file

		if (index > 15) {
			Debug.Log(index);
		}
		// Shifts the index by one and pads it to four binary digits. typeID 2 with index 4 gives
		// 5, then "0101", then "T2-0101". Indexes above 15 are logged and give five digits.
		index ++;
		var binaryDigits = Convert.ToString(index, 2);
		while (binaryDigits.Length < 4) {
			binaryDigits = "0" + binaryDigits;
		}
		string name = "T" + typeID + "-" + binaryDigits;
		return GetAtlas("tiles").GetSprite(name);
	}

	public static Sprite FindItemSprite (string name) {
		return GetAtlas("items").GetSprite (name);
	}

	public static Sprite FindBlockSprite (int index) {
		return GetAtlas("blocks").GetSprite (index.ToString());
	}



	public static int spriteCacheSize {
		get {
			return _spritesCache.capacity;
		} set {
			_spritesCache.capacity = value;
		}
	}

	private static LRUCache<string,Sprite> _spritesCache = new LRUCache<string, Sprite>(100);
	public static Sprite LoadSprite (string spritePath) {

		if (_spritesCache.ContainsKey(spritePath)) {
			return _spritesCache.Get (spritePath);
		}

        Sprite sprite = null;

        // Checked only on a cache miss, so cached sprites still load without a loader.
        if (runtimeLoader == null) {
            throw new Exception("Runtime Loader should be set");
        }

        sprite = runtimeLoader(spritePath);

		// Stored even when the loader returns null.
		_spritesCache.Set (spritePath, sprite);

		return sprite;
	}
		
	public static void ClearCache () {
		_spritesCache.Clear ();
	}



}
