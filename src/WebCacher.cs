/*
 * Keeps web answers (the Facebook graph answers of WelrinorFbAPI) for a number of hours, so the
 * same query is not sent again. Entries live in memory and are saved to PlayerPrefs when the app
 * pauses or quits; Initialize reads them back and drops the expired ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Welrinor;

public class WebCacher : WelrinorSingleton<WebCacher>
{
    private const string PP_KEY = "WebCacher.Cache";

    public class Entry
    {
        public string Value;
        public DateTime ExpiryUtc;
    }

    private Dictionary<string, Entry> cache = new Dictionary<string, Entry>();

    public void Initialize()
    {
        cache = WelrinorJsonConvert.DeserializePlayerPrefs<Dictionary<string, Entry>>(PP_KEY, new Dictionary<string, Entry>());
        RemoveExpired();
    }

    public bool HasCache(string key)
    {
        Entry entry;
        if (!cache.TryGetValue(key, out entry))
        {
            return false;
        }
        if (entry.ExpiryUtc <= DateTime.UtcNow)
        {
            cache.Remove(key);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null when nothing valid is kept under the key.
    /// </summary>
    public string GetCache(string key)
    {
        return HasCache(key) ? cache[key].Value : null;
    }

    /// <summary>
    /// Zero hours or less keeps nothing.
    /// </summary>
    public void AddToCache(string key, string value, int hours)
    {
        if (hours <= 0)
        {
            return;
        }
        cache[key] = new Entry { Value = value, ExpiryUtc = DateTime.UtcNow.AddHours(hours) };
    }

    void RemoveExpired()
    {
        List<string> expired = new List<string>();
        foreach (KeyValuePair<string, Entry> pair in cache)
        {
            if (pair.Value.ExpiryUtc <= DateTime.UtcNow)
            {
                expired.Add(pair.Key);
            }
        }
        foreach (string key in expired)
        {
            cache.Remove(key);
        }
    }

    protected override void Save()
    {
        base.Save();
        RemoveExpired();
        PlayerPrefs.SetString(PP_KEY, WelrinorJsonConvert.Serialize(cache, "{}"));
    }
}
