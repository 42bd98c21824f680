/*
 * Two-level dictionary keyed by T1 and then T2, where reading an outer key creates its inner
 * dictionary on demand.
 */
using System.Collections.Generic;


public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Hides the base indexer, so reading a missing key adds an empty entry instead of throwing; it
    /// has no setter.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> dic;
            TryGetValue(key, out dic);
            return dic;
        }
    }

    /// <summary>
    /// Unlike the indexer, this lookup adds nothing when key1 is absent.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dic;
        TryGetValue(key1, out dic);
        if (dic == null) return false;
        return dic.ContainsKey(key2);
    }
}
