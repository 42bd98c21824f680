// Stand-in for spine-unity's SkeletonRenderer: makes the Skeleton from its SkeletonDataAsset, at once
// or with the JSON read on a worker thread. Nothing is drawn; the MeshFilter only gets a mesh.
using System;
using System.Collections;
using System.Threading.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized]
    public bool valid;
    [NonSerialized]
    public Skeleton skeleton;

    Mesh _mesh;

    public virtual void Awake()
    {
        Reset();
    }

    /// <summary>Makes a new skeleton from the data asset; valid stays false without skeleton data.</summary>
    public virtual void Reset()
    {
        Initialize(skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData());
    }

    /// <summary>
    /// Like <see cref="Reset"/>, but the JSON is read on a worker thread; the skeleton is made and
    /// <paramref name="onComplete"/> called on the main thread, on a later frame, valid or not.
    /// </summary>
    public virtual void ResetAsync(Action onComplete)
    {
        valid = false;
        skeleton = null;
        StartCoroutine(ResetRoutine(onComplete));
    }

    IEnumerator ResetRoutine(Action onComplete)
    {
        SkeletonData skeletonData = null;
        if (skeletonDataAsset != null)
        {
            Task<SkeletonData> reading = skeletonDataAsset.GetSkeletonDataAsync();
            yield return new WaitUntil(() => reading.IsCompleted);
            skeletonData = reading.Result;
        }
        Initialize(skeletonData);
        onComplete();
    }

    void Initialize(SkeletonData skeletonData)
    {
        valid = false;
        skeleton = null;
        if (skeletonData == null)
            return;
        if (_mesh == null)
            _mesh = new Mesh { name = "Skeleton Mesh" };
        skeleton = new Skeleton(skeletonData);
        valid = true;
    }

    /// <summary>Where the skeleton's mesh would be built; here the MeshFilter is only given it.</summary>
    public virtual void LateUpdate()
    {
        if (!valid)
            return;
        GetComponent<MeshFilter>().sharedMesh = _mesh;
    }
}
