/*
 * A two-level cache: a dictionary holding every stored UI element by key, and an LRU of the pages
 * whose unload strategy is Auto. When the LRU evicts a page, the page is destroyed if it is
 * inactive, or put back if it is still active. ContainsKey drops destroyed entries from both
 * levels.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UICache : ISerializationCallbackReceiver
{
    public int capacity
    {
        get { return _capacity; }
        set
        {
            // Clamped to at least 1; setting 0 stores 1.
            if (value < 1)
                value = 1;
            _capacity = value;
            _lruCache.capacity = value;
        }
    }
    [SerializeField] //长度，不建议太长，因为每次set都会遍历一遍进行上移操作
    private int _capacity = 10;

    //按上次使用顺序加载，如果超出了一定大小，就把够久没用的隐藏了
    LRUCache<string, UIPage> _lruCache;

    //需要缓存且不会被移除的
    Dictionary<string, UIAssembly> _normalCache = new Dictionary<string, UIAssembly>();

    public UICache()
    {
        _lruCache = new LRUCache<string, UIPage>(_capacity);
        _lruCache.onElementRemove += (page) =>
        {
            if (page == null)
                return;
            if (page.unloadStrategy == UIPage.UnloadStrategy.Auto)
            {
                if (!page.gameObject.activeInHierarchy)
                {
                    Object.Destroy(page.gameObject);
                }
                else
                {
                    // A page that is still visible is put back under its name instead of being
                    // destroyed.
                    _lruCache.Set(page.name, page);
                }
            }
        };
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // Pushes the deserialized capacity into the LRU, which the constructor built with the
        // default of 10.
        capacity = _capacity;
    }

    public bool ContainsKey(string key)
    {
        if (!_normalCache.ContainsKey(key))
            return false;
        var ui = _normalCache[key];
        if (ui == null)
        {
            _normalCache.Remove(key);
            _lruCache.Remove(key);
            return false;
        }
        return true;
    }


    public HashSet<string> KeySet => new HashSet<string>(_normalCache.Keys);

    public void Set(string key, UIAssembly ui)
    {
        if (!_normalCache.ContainsKey(key))
        {
            _normalCache.Add(key, ui);
        }
        else
        {
            _normalCache[key] = ui;
        }

        if (ui is UIPage)
        {
            var page = ui as UIPage;
            if (page.unloadStrategy == UIPage.UnloadStrategy.Auto)
            {
                _lruCache.Set(key, page);
            }
        }
    }

    public void MoveToAnotherCache(string key, UICache cache)
    {
        var value = Get(key);
        _normalCache.Remove(key);
        // Removed without notification so the eviction handler does not destroy an element that is
        // moving to the other cache.
        _lruCache.RemoveWithoutNotify(key);
        cache.Set(key, value);
    }

    public UIAssembly Get(string key)
    {
        if (ContainsKey(key))
            return _normalCache[key];

        return null;
    }
}
