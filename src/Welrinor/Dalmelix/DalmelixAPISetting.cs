using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
namespace Welrinor.Dalmelix
{
    public class DalmelixAPISetting : ScriptableObject
    {

        private const string settingAssetName = "DalmelixAPISetting";
        private const string settingPath = "DalmelixAPI/Setting/Resources";
        private const string settingAssetExtension = ".asset";

        private const string validationWarning = "Dalmelix: Please set all data in Windows-> Dalmelix API -> Setting";

        private static DalmelixAPISetting instance;
        private static bool credentialsWarning = false;

        [SerializeField]
        public bool isLoggingEnabled = false;

        [SerializeField]
        public bool isTest = false;

        [SerializeField]
        public string gameId = string.Empty;

        [SerializeField]
        public string apiKey = string.Empty;

        public static DalmelixAPISetting Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load(settingAssetName) as DalmelixAPISetting;

                    if (instance == null)
                    {
                        instance = ScriptableObject.CreateInstance<DalmelixAPISetting>();
                    }
                }

                return instance;
            }
        }
        public void SetGameId(string id)
        {
            if (!Instance.gameId.Equals(id))
            {
                Instance.gameId = id;
                DirtyEditor();
            }
        }

        public static string getGameId()
        {
            CheckData();
            return Instance.gameId;
        }

        public void SetAPIKey(string apiKey)
        {
            if (!Instance.apiKey.Equals(apiKey))
            {
                Instance.apiKey = apiKey;
                DirtyEditor();
            }
        }

        public static string getAPIKey()
        {
            CheckData();
            return Instance.apiKey;
        }

        public static void enableLogging(bool enabled)
        {
            Instance.isLoggingEnabled = enabled;
            DirtyEditor();
        }

        public static bool isLogging()
        {
            return Instance.isLoggingEnabled;
        }

        public static void enableTesting(bool enabled)
        {
            Instance.isTest = enabled;
            DirtyEditor();
        }

        public static bool isTesting()
        {
            return Instance.isTest;
        }


        private static void DirtyEditor()
        {
#if UNITY_EDITOR
            EditorUtility.SetDirty(Instance);
#endif
        }

        private static void CheckData()
        {
            if (!credentialsWarning)
            {
                if (string.IsNullOrEmpty(Instance.gameId) || string.IsNullOrEmpty(Instance.apiKey))
                {
                    credentialsWarning = true;
                    Debug.LogWarning(validationWarning);
                }
            }
        }

        public static void resetSettings()
        {
            Instance.gameId = string.Empty;
            Instance.apiKey = string.Empty;
        }
    }
}
