/*
 * A mesh-rendered block that applies its sprite's texture through a MaterialPropertyBlock. It runs
 * in edit mode too. One block per texture is cached and shared by every instance, and it is
 * applied to the renderer when the block first becomes visible. The component enables itself when
 * its renderer becomes visible and disables itself when the renderer becomes invisible.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SBlockBase : MonoBehaviour
{
    [SerializeField]
    float _height = 200;

    [SerializeField]
    Sprite _sprite;

    MaterialPropertyBlock _block;

    /// <summary>
    /// The cache is keyed by texture and shared across all instances. Any block taken from it is
    /// the same object for every block using that texture.
    /// </summary>
    static Dictionary<Texture, MaterialPropertyBlock> _matPropMap = new Dictionary<Texture, MaterialPropertyBlock>();
    static MaterialPropertyBlock GetMatBlock(Texture tex)
    {
        if(!_matPropMap.ContainsKey(tex))
        {
            var block = new MaterialPropertyBlock();
            block.SetTexture("_MainTex", tex);
            _matPropMap.Add(tex, block);
        }
        return _matPropMap[tex];
    }

    public float height { get { return _height; } }

    public Sprite sprite { get { return _sprite; } }

    public bool isVisible { get; set; }

    void OnBecameVisible()
    {
        this.isVisible = true;
        // The component is switched on again here because OnBecameInvisible switches it off.
        this.enabled = true;
        UpdateTextureIfDirty();
    }

    void OnBecameInvisible()
    {
        this.isVisible = false;
        this.enabled = false;
        
    }

    void UpdateTextureIfDirty()
    {
        if(_sprite == null)
        {
            return;
        }

        if (_sprite.texture == null)
        {
            return;
        }

        bool isDirty = false;
        // The shared block is fetched only once per component, so later calls do not look up a new
        // one.
        if (_block == null)
        {
            _block = GetMatBlock(_sprite.texture);
            isDirty = true;
        }
        
        // Restores the texture if the shared block has lost its _MainTex value. The renderer is
        // updated only when something changed.
        if (_block.GetTexture("_MainTex") == null)
        {
            _block.SetTexture("_MainTex", _sprite.texture);
            isDirty = true;
        }

        if (isDirty)
        {
            this.GetComponent<MeshRenderer>().SetPropertyBlock(_block);
        }
    }
}
