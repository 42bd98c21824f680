using System;
using System.Collections.Generic;

/// <summary>
/// Cache holding at most <see cref="capacity"/> entries; when a Set goes over it, the least recently
/// used entry goes first and is passed to <see cref="onElementRemove"/>. Null values are kept like
/// any other.
/// </summary>
public class LRUCache<K, V>
{
    /// <summary>
    /// Called with each value pushed out or removed by Remove. The entry is already gone, so the
    /// handler may Set it back; an entry set back is not pushed out again by the same Set, so the
    /// cache can stay over capacity until the next one.
    /// </summary>
    public Action<V> onElementRemove;

    private int _capacity;
    //最前面的是最近使用的
    private LinkedList<KeyValuePair<K, V>> _list = new LinkedList<KeyValuePair<K, V>>();
    private Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> _nodes = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();
    //正在移除时已被移出的key
    private HashSet<K> _removing;

    public LRUCache(int capacity)
    {
        _capacity = capacity;
    }

    /// <summary>
    /// Lowering the capacity pushes out the oldest entries at once.
    /// </summary>
    public int capacity
    {
        get { return _capacity; }
        set
        {
            _capacity = value;
            Trim();
        }
    }

    public bool ContainsKey(K key)
    {
        return _nodes.ContainsKey(key);
    }

    /// <summary>
    /// Adds or replaces the value and makes it the most recently used.
    /// </summary>
    public void Set(K key, V value)
    {
        LinkedListNode<KeyValuePair<K, V>> node;
        if (_nodes.TryGetValue(key, out node))
        {
            _list.Remove(node);
        }
        _nodes[key] = _list.AddFirst(new KeyValuePair<K, V>(key, value));
        Trim();
    }

    /// <summary>
    /// Returns default(V) for a missing key; a hit makes the entry the most recently used.
    /// </summary>
    public V Get(K key)
    {
        LinkedListNode<KeyValuePair<K, V>> node;
        if (!_nodes.TryGetValue(key, out node))
            return default(V);
        _list.Remove(node);
        _list.AddFirst(node);
        return node.Value.Value;
    }

    public bool Remove(K key)
    {
        LinkedListNode<KeyValuePair<K, V>> node;
        if (!_nodes.TryGetValue(key, out node))
            return false;
        RemoveWithoutNotify(key);
        if (onElementRemove != null)
            onElementRemove(node.Value.Value);
        return true;
    }

    public bool RemoveWithoutNotify(K key)
    {
        LinkedListNode<KeyValuePair<K, V>> node;
        if (!_nodes.TryGetValue(key, out node))
            return false;
        _nodes.Remove(key);
        _list.Remove(node);
        return true;
    }

    /// <summary>
    /// Drops every entry without calling onElementRemove.
    /// </summary>
    public void Clear()
    {
        _nodes.Clear();
        _list.Clear();
    }

    private void Trim()
    {
        // A handler's Set comes back here; the outer call owns the set of keys already pushed out.
        bool outer = _removing == null;
        if (outer)
            _removing = new HashSet<K>();
        try
        {
            var node = _list.Last;
            while (_list.Count > _capacity && node != null)
            {
                var prev = node.Previous;
                K key = node.Value.Key;
                if (_removing.Add(key))
                {
                    Remove(key);
                    // The handler may have changed the list, so the walk starts again from the end.
                    prev = _list.Last;
                }
                node = prev;
            }
        }
        finally
        {
            if (outer)
                _removing = null;
        }
    }
}
