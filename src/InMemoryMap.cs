/*
 * Session-only singleton key-value store. Nothing is persisted, and Initialize discards all
 * entries.
 */
using System.Collections.Generic;

using Welrinor;

public class InMemoryMap : WelrinorSingleton<InMemoryMap>
{
    Dictionary<string, object> map = new Dictionary<string, object>();

    public void Initialize()
    {
        map = new Dictionary<string, object>();
    }

    public void Set(string key, object val)
    {
        map[key] = val;
    }

    public T Get<T>(string key)
    {
        if (map.ContainsKey(key))
        {
            // The cast throws if the stored value is not a T. A missing key returns default(T),
            // for example null for strings.
            return (T)map[key];
        }
        return default(T);
    }
    /// <summary>
    /// Returns the fallback val both when the key is missing and when the stored value is null.
    /// </summary>
    public T Get<T>(string key, T val)
    {
        if (map.ContainsKey(key))
        {
            T retVal = (T)map[key];
            if (retVal != null)
            {
                return retVal;
            }
        }
        return val;
    }

}
