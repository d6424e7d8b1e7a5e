/*
 * Stores one JSON copy per subclass in ObscuredPrefs, keyed by the class name without namespace.
 * LoadLocal fills the existing instance in place rather than creating a new one.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor.Dalmelix
{
    public class BaseModelSingleton : BaseModel
    {
        private string GetKey()
        {
            return GetType().Name;
        }

        public bool HasLocal()
        {
            return ObscuredPrefs.HasKey(GetKey());
        }

        public void DeleteLocal()
        {
            if (HasLocal())
            {
                ObscuredPrefs.DeleteKey(GetKey());
            }
        }

        /// <summary>
        /// Returns false and leaves every property untouched when nothing has been saved yet.
        /// </summary>
        public bool LoadLocal()
        {
            if (HasLocal())
            {
                WelrinorJsonConvert.PopulateObject(ObscuredPrefs.GetString(GetKey()), this);
                return true;
            }
            return false;
        }

        public void SaveLocal()
        {
            ObscuredPrefs.SetString(GetKey(), Newtonsoft.Json.JsonConvert.SerializeObject(this));
        }
    }
}
