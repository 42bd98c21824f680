/*
 * Registers UIPageTransitionEvent children, inactive ones included, whose own Awake may not have
 * run yet.
 */
using UnityEngine;

[RequireComponent(typeof(UIScene))]
public class UISceneEventDispatcher : MonoBehaviour
{
    void Awake()
    {
        var comps = GetComponentsInChildren<UIPageTransitionEvent>(true);
        foreach (var comp in comps)
            comp.Register();
    }
}
