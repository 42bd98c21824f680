/*
 * Sets a named layer on a GameObject and on every descendant, including inactive ones.
 */
using UnityEngine;

[SLua.CustomLuaClass]
public class GameObjectUtils
{
    public static void SetLayer(GameObject go, string layerName)
    {
        Transform[] children = go.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            child.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }
}
