/*
 * When cloned, copies the source Text's string and/or colour onto the target's Text, depending on
 * the two flags. Both objects need a Text component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[ExecuteInEditMode]
[AddComponentMenu("SuperPrefab/UniqueText")]
[DisallowMultipleComponent]
[Obsolete("Use PropertyKeep Instead")]
public class UniqueText : UniqueObject
{
    /// <summary>
    /// These flags select which Text properties are copied; with both false nothing changes.
    /// </summary>
    public bool content;
    public bool color;



    public override void OnClone(GameObject from, GameObject to)
    {
        var source = from.GetComponent<Text>();
        var text = to.GetComponent<Text>();
        if (content)
        {
            text.text = source.text;
        }
        if (color)
        {
            text.color = source.color;
        }
    }
}
