/// <summary>
/// 支持多层级套用的控制方式
/// </summary>
using UnityEngine;

/// <summary>
/// Base component that copies selected state from its own object onto the object at the same
/// relative path under another root. Subclasses define what is copied by overriding OnClone.
/// </summary>
public class UniqueObject : MonoBehaviour
{
    [HideInInspector]
    public string path;

    public void ApplyTo(Transform root)
    {

        Debug.Log(path);

        // Find takes a slash-separated path relative to root. When nothing matches, an error is
        // logged and nothing is changed.
        var target = root.Find(path);
        if (target == null)
        {
            Debug.LogErrorFormat("Can not find object at path {0}:{1}", root.gameObject.name, path);
            return;
        }
        var targetObject = target.gameObject;
        // Makes sure the target carries the same component type, adding it if missing. The copying
        // itself is done by this instance, with its own object as the source.
        UniqueObject com = targetObject.GetComponent(GetType()) as UniqueObject;
        if (com == null)
        {
            com = targetObject.AddComponent(GetType()) as UniqueObject;
        }
        OnClone(gameObject, targetObject);


    }

    public virtual void OnClone(GameObject from, GameObject to)
    {

    }

    public void CheckSingle()
    {
    }

    /// <summary>
    /// Runs in edit mode only. If the object lacks T, this component is destroyed immediately;
    /// `!this` skips a component that is already destroyed.
    /// </summary>
    public void CheckRequire<T>() where T : MonoBehaviour
    {
        if (Application.isPlaying)
            return;

        if (!this)
            return;

        if (GetComponent<T>() == null)
        {
            Debug.LogErrorFormat("Do not find {0} at this gameObject", typeof(T).Name);
            DestroyImmediate(this);
        }
    }

}
