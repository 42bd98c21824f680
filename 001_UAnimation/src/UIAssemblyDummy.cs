/*
 * A placeholder that loads the UIAssembly referenced by _source, either synchronously or
 * asynchronously, places it at local origin under itself and shows it. Hide records the intent, so
 * an asynchronous load that completes after Hide hides the element instead of showing it.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UIAssemblyDummy : MonoBehaviour
{

    [ObjectType(typeof(UIAssembly), false)]
    [SerializeField]
    private ObjectLightRef _source;
    
    [SerializeField]
    private bool _asyncMode;

    private UIAssembly _ui;

    private bool _shown;

    public void Show()
    {
        _shown = true;
        if (_asyncMode)
        {
            var action = UIAssemblyCache.LoadAsync(_source.assetPath, transform);
            action.OnCompleted(() =>
            {
                _ui = action.value as UIAssembly;
                InitlizePosition();
                // By the time the load completes, Show or Hide may have been called again; the
                // latest call decides.
                if (_shown)
                {
                    InternalShow();
                }
                else
                {
                    Hide();
                }
            });
        }
        else
        {
            _ui = UIAssemblyCache.Load(_source.assetPath);
            _ui.transform.SetParent(transform,false);
            InitlizePosition();
            InternalShow();
        }
    }

    void InitlizePosition()
    {
        _ui.transform.localPosition = Vector3.zero;
    }
    
    void InternalShow()
    {
        _ui.Show();
    }
    
    public void Hide()
    {
        _shown = false;
        if (_ui != null)
        {
            _ui.Hide();
        }
    }
}
