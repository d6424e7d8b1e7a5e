/*
 * Singleton holding a DeviceId, empty by default; Initialize does nothing.
 */
using UnityEngine;

namespace Welrinor
{
    public class WelrinorPushManager : WelrinorSingleton<WelrinorPushManager>
    {
        public string DeviceId = string.Empty;

        public void Initialize()
        {
        }
    }
}
