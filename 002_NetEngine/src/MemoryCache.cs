/*
 * Keeps values for the life of the process in one static dictionary shared by every caller.
 * Setters overwrite an existing key, and getters return the given default only when the key is
 * absent.
 */
using System.Collections.Generic;

public class MemoryCache
{
    static Dictionary<string,object> cache = new Dictionary<string, object>();

    public static void SetBoolean(string key,bool value)
    {
        if(cache.ContainsKey(key))
        {
            cache[key] = value;
        }
        else
        {
            cache.Add(key,value);
        }
    }

    public static bool GetBoolean(string key,bool defaultValue)
    {
        object value;
        if(cache.TryGetValue(key, out value))
        {
            // Unboxing throws if the key holds something other than a bool, such as an int stored
            // through Set.
            return (bool)value;
        }

        return defaultValue;
    }

    public static void Set(string key,object value)
    {
        if(cache.ContainsKey(key))
        {
            cache[key] = value;
        }
        else
        {
            cache.Add(key,value);
        }
    }

    public static object Get(string key,object defaultValue)
    {
        object value;
        if(cache.TryGetValue(key, out value))
        {
            return value;
        }

        // A key stored with a null value returns null here, not the default.
        return defaultValue;
    }

    public static bool Contains(string key)
    {
        return cache.ContainsKey(key);
    }
}
