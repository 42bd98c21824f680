/*
 * When cloned, sets the target object's active state to the source object's own activeSelf.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[AddComponentMenu("SuperPrefab/UniqueGameObjectActive")]
[DisallowMultipleComponent]
public class UniqueGameObjectActive : UniqueObject
{


    public override void OnClone(GameObject from, GameObject to)
    {
        to.gameObject.SetActive(from.activeSelf);
    }
}
