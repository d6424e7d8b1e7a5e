/*
 * Caches Facebook Graph API calls. API builds a key from the method and the query and answers from
 * WebCacher when it holds that key. Otherwise it calls FB.API, stores the raw result for
 * cacheHours on success and wraps the outcome in WelrinorFbResult. Errors and cancels give
 * IsSuccess false with empty Data and are never cached.
 */
using UnityEngine;
using Facebook.Unity;
using Welrinor;

public class WelrinorFbResult
{
    public bool IsSuccess;
    public string Data;
    public WelrinorFbResult(bool success, string rawData)
    {
        IsSuccess = success;

        Data = rawData;
    }
}

public class WelrinorFbAPI
{
    private static string GetQueryKey(string query, HttpMethod method)
    {
        // For example, GET with "/me" gives "GET|||||/me", so the same query under two methods is
        // cached apart.
        return method.ToString() + "|||||" + query;
    }
    public static void API(string query, HttpMethod method, System.Action<WelrinorFbResult> callback, int cacheHours = 0)
    {
        string key = GetQueryKey(query, method);

        if(WelrinorSingleton<WebCacher>.Instance.HasCache(key))
        {
            // On a cache hit the callback runs at once, before API returns.
            callback (new WelrinorFbResult(true, WelrinorSingleton<WebCacher>.Instance.GetCache(key)));
        }
        else
        {
            FB.API(query, method, (res) => {
                if (!res.Cancelled && string.IsNullOrEmpty(res.Error)) {
                    WelrinorSingleton<WebCacher>.Instance.AddToCache(key, res.RawResult, cacheHours);
                    callback(new WelrinorFbResult(true, res.RawResult));
                }
                else
                {
                    Debug.LogWarning("Fb Error: " + res.Error + " for "+ query);
                    callback(new WelrinorFbResult(false, string.Empty));
                }
            });
        }
    }
}
