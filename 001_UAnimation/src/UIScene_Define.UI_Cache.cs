/*
 * Holds the scene's serialized UI cache, debug flag and scene events, plus the setup steps that
 * Awake runs: Warm and then BuildPages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour 
{
	[SerializeField]
	private UICache _uiCache = new UICache();
    [SerializeField]
    private bool _debugLogOn = true;
    [SerializeField]
    private SceneEvent _sceneEvent = new SceneEvent();
    private void BuildPages()
    {
        // Only direct children that have a UIAssembly component are registered, keyed by object
        // name.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            UIAssembly page = this.transform.GetChild(i).GetComponent<UIAssembly>();
            if (page != null)
            {
                _uiCache.Set(page.name, page);
            }
        }
    }
    /// <summary>
    /// Briefly activates each inactive object, with children handled while their parent is active,
    /// then restores its state. This lets Unity run first-activation setup such as Awake on
    /// components below inactive objects.
    /// </summary>
    private void Warm(GameObject go)
    {
        bool activeSelf = go.activeSelf;
        if (!activeSelf)
        {
            go.SetActive(true);
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            this.Warm(child);
        }
        if (!activeSelf)
        {
            go.SetActive(false);
        }
    }
}
