/*
 * When cloned, copies the source's local position and local scale onto the target. Rotation and
 * parenting are left as they are.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("SuperPrefab/UniqueTransform")]
[DisallowMultipleComponent]
[System.Obsolete("Use PropertyKeep Instead")]
public class UniqueTransform : UniqueObject
{

    public override void OnClone(GameObject from, GameObject to)
    {
        to.transform.localPosition = from.transform.localPosition;
        to.transform.localScale = from.transform.localScale;
    }
}
