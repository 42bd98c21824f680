/*
 * Places ten randomly chosen sprites at random points within 5 units of the origin and draws them
 * with a GPUInstanceDrawer every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class GPUInstanceTest : MonoBehaviour
{
    public Material mat;
    public Sprite[] sprites;

    GPUInstanceDrawer drawer;

    // Use this for initialization
    void Start()
    {
        List<GPUInstanceDrawer.InstanceMeta> instances = new List<GPUInstanceDrawer.InstanceMeta>();
        for (int i = 0; i < 10; i++)
        {
            GPUInstanceDrawer.InstanceMeta ins = new GPUInstanceDrawer.InstanceMeta();
            // The integer Random.Range excludes its upper bound, so the index is always valid. An
            // empty sprites array throws here.
            ins.sprite = sprites[Random.Range(0, sprites.Length)];
            ins.matrix = Matrix4x4.Translate(Random.insideUnitCircle * 5);
            instances.Add(ins);
        }
        drawer = new GPUInstanceDrawer(mat, instances);
    }

    // Update is called once per frame
    void Update()
    {
        // DrawMeshInstanced only lasts one frame, so the draw is issued on every Update.
        drawer.Draw();
    }
}
