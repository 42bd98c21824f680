/*
 * A debug panel, kept across scene loads, that lists loaded Texture2D names starting with
 * SpriteAtlas or CharaSpine. Refresh first asks Unity to unload unused assets and then collects
 * those names, so the list shows the state at the last Refresh. The Toggle button hides or shows
 * the scrolling list and its count.
 */
using UnityEngine;
using System.Linq;
using System;

public class TextureAnalytics : MonoBehaviour
{
    string content = string.Empty;
    string[] _textureNames = new string[0];
    Vector2 _scroll;
    bool _closed;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Refresh()
    {
        // This runs before the search so that assets no longer referenced are asked to leave
        // memory before the names are gathered.
        Resources.UnloadUnusedAssets();
        var textures = Resources.FindObjectsOfTypeAll<Texture2D>();
        var names = textures.Select(arg => arg.name);
        _textureNames = names.Where(arg => arg.StartsWith("SpriteAtlas") || arg.StartsWith("CharaSpine")).ToArray();
    }

    void OnGUI()
    {

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Refresh", GUILayout.Height(50)))
        {
            Refresh();
        }
        if (GUILayout.Button("Toggle", GUILayout.Height(50))) {
            _closed = !_closed;
        }
        GUILayout.EndHorizontal();

        if (!_closed) {
            // The scroll position is stored back into _scroll because immediate-mode GUI keeps no
            // state between OnGUI calls.
            _scroll = GUILayout.BeginScrollView(_scroll);
            GUILayout.Label("Count = " + _textureNames.Length);
            for (int i = 0; i < _textureNames.Length; ++i)
            {
                GUILayout.Label(_textureNames[i]);
            }
            GUILayout.EndScrollView();
        }

    }
}
