/*
 * Central access point for the Dalmelix cloud API. It keeps the game id, API key and logging and
 * test flags, and offers a coroutine that posts JSON to a path under one fixed base URL.
 * Initialize stores the settings and then initializes the identifier, user-device and
 * purchase-validator singletons, so those should not send requests before it runs. Callers start
 * CallLambda with StartCoroutine and get back a success flag plus either the response text or an
 * error string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Welrinor.Dalmelix.API
{
    public class DalmelixAPI : WelrinorSingleton<DalmelixAPI>
    {
        /// <summary>
        /// Base URL that CallLambda puts in front of each relative path; it already ends in a
        /// slash, so paths are given without a leading one.
        /// </summary>
        private const string DALMELIX_API_PATH = "https://lambda-gateway.example/prod/";

        public string DalmelixGameId;
        private string WelrinorAPIKey;
        
        public bool isTest;
        public bool enableLogging;
        
        //how long in seconds may the client wait to return
        private const float CLIENT_TIMEOUT = 20;        

        public void Initialize()
        {
            // Reads the stored settings and trims whitespace from the id and key before
            // delegating.
            Initialize(DalmelixAPISetting.getGameId().Trim(),
                DalmelixAPISetting.getAPIKey().Trim(), DalmelixAPISetting.isLogging(), DalmelixAPISetting.isTesting());
        }

        
        public void Initialize(string gameId, string apiKey, bool enableLogging, bool isTesting)
        {
            Initialize(gameId, apiKey, null, null, enableLogging, isTesting);
        }

        public void Initialize(string gameId, string apiKey, string accessKeyId, string accessKey,
                               bool enableLogging, bool isTesting)
        {
            DalmelixGameId = gameId;
            WelrinorAPIKey = apiKey;

            this.enableLogging = enableLogging;
            isTest = isTesting;

            // Identifiers are initialized first; the device manager's GetUserNow later checks
            // HasAdvId and skips its server call without one.
            WelrinorIdentifiers.Instance.Initialize();
            
            DalmelixAPIUserDeviceManager.Instance.Initialize();
            DalmelixPurchaseValidator.Instance.Initialize();
        }

        public void Log(string message)
        {
            if (enableLogging)
            {
                Debug.Log(message);
            }
        }

        
        public IEnumerator CallLambda(string apiPath, string json, System.Action<bool, string> callback)
        {
            apiPath = DALMELIX_API_PATH + apiPath;

            Log("Dalmelix API ex≥ecuting: " + apiPath);
            
            // Unscaled time keeps the timeout running in real seconds even when Time.timeScale is
            // 0 or slowed.
            float start = Time.unscaledTime;
            bool timeout = false;

            System.Uri apiUri = new System.Uri(apiPath);
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json; charset=utf-8");
            // Headers carry the JSON content type, the host taken from the URL and the stored API
            // key.
            headers.Add("Host", apiUri.Host);
            headers.Add("x-api-key", WelrinorAPIKey);

            using (WWW w = new WWW(apiPath, Encoding.UTF8.GetBytes(json), headers))
            {
                // Polls once per frame; with a start at 5.0 s, the check at 25.1 s sees 20.1 > 20
                // and stops waiting, even if the request is still running.
                while (!w.isDone && !timeout)
                {
                    if (Time.unscaledTime - start > CLIENT_TIMEOUT)
                    {
                        timeout = true;
                    }
                    yield return null;
                }

                // Only a finished request is inspected: a non-empty error is reported to analytics
                // and the log and passed on as the message, otherwise the body text is returned
                // with success true.
                if (!timeout)
                {
                    yield return w;
                    if (!string.IsNullOrEmpty(w.error))
                    {
                        string fromGameName = string.Empty;
                        WelrinorGoogleAnalytics.Client.SendEventHit("LambdaError",
                        apiPath, w.error, //prob. only for action
                        -1, json, fromGameName);


                        WelrinorLog.Warn("Lambda: " + w.error + " at " + apiPath);
                        callback.Invoke(false, w.error);
                    }
                    else
                    {
                        Log("Lambda Result: " + w.text);                        
                        callback.Invoke(true, w.text);
                    }
                }
                else
                {
                    // A timed-out request reports failure with the literal message "TIMEOUT"; no
                    // analytics event is sent in this case.
                    callback.Invoke(false, "TIMEOUT");
                }
                w.Dispose();
            }
        }




    }
}
