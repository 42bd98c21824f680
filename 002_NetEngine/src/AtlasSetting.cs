/*
 * A ScriptableObject asset that finds its sprites by name. A name-to-sprite map is filled when the
 * asset is enabled. The map is rebuilt from the sprites array whenever a lookup misses, so sprites
 * added after enable are still found.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasSetting : ScriptableObject
{
    public Sprite[] sprites;

    public Material material;

    Dictionary<string,Sprite> _spriteMap = new Dictionary<string, Sprite>();
 
    void OnEnable () {
        foreach(var sprite in sprites)
        {
            // Dictionary.Add throws on a repeated key, so two sprites with the same name stop the
            // map from filling.
            _spriteMap.Add(sprite.name, sprite);
        }		
	}

    public Sprite GetSprite(string name)
    {
        if(_spriteMap.ContainsKey(name))
        {
            return _spriteMap[name];
        }
        else
        {
            _spriteMap.Clear();
            foreach (var sprite in sprites)
            {
                _spriteMap.Add(sprite.name, sprite);
            }
            if (_spriteMap.ContainsKey(name))
            {
                return _spriteMap[name];
            }
            return null;
        }
    }
}
