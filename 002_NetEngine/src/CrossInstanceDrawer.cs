/*
 * Picks the drawing strategy once, at construction, and forwards every Draw call to the chosen
 * IDrawer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自动选择合批方法兼容所有平台~WebGL和部分Android机型一堆问题~~~
/// </summary>
public class CrossInstanceDrawer : IDrawer
{
    static bool? _supportInstancing;


    public static bool supportInstancing
    {
        get
        {
            // The getter always returns false, so the constructor always takes the BatchMeshDrawer
            // branch.
            return false;
        }
    }

    IDrawer _realDrawer;

    public CrossInstanceDrawer(Vector2 quadSize, Material material, List<GPUInstanceDrawer.InstanceMeta> instances)
    {
        if (supportInstancing)
        {
            _realDrawer = new GPUInstanceDrawer(Vector2.one, material, instances);
        }
        else
        {
            // This branch switches instancing off on the caller's material object itself, which
            // affects every user of that material.
            material.enableInstancing = false;
            _realDrawer = new BatchMeshDrawer(material, instances);
        }
    }
  
    public void Draw()
    {
        _realDrawer.Draw();
    }
}
