/*
 * When cloned, copies the source Image's sprite onto the target's Image. Both objects must carry
 * an Image component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[ExecuteInEditMode]
[AddComponentMenu("SuperPrefab/UniqueImageSprite")]
[DisallowMultipleComponent]
[Obsolete("Use PropertyKeep Instead")]
public class UniqueImageSprite : UniqueObject
{

    public override void OnClone(GameObject from, GameObject to)
    {
        to.GetComponent<Image>().sprite = from.GetComponent<Image>().sprite;
    }
}
