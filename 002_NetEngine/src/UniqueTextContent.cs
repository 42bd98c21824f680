/*
 * When cloned, copies the source Text's string onto the target's Text. Both objects must carry a
 * Text component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[ExecuteInEditMode]
[AddComponentMenu("SuperPrefab/UniqueTextContent")]
[DisallowMultipleComponent]
[Obsolete("Use PropertyKeep Instead")]
public class UniqueTextContent : UniqueObject
{

    public override void OnClone(GameObject from, GameObject to)
    {
        to.GetComponent<Text>().text = from.GetComponent<Text>().text;
    }
}
