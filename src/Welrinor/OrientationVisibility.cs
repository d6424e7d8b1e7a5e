/*
 * Shows its GameObject only when DeviceOrientationMonitor reports visibleOrientation or NONE,
 * updating on each OrientationChanged event. It stays subscribed until destroyed, so it can turn
 * itself back on after hiding.
 */
using UnityEngine;

namespace Welrinor
{
    public class OrientationVisibility : MonoBehaviour
    {
        public DeviceOrientationMonitor.Orientation visibleOrientation;

        void Start()
        {
            // Removing before adding keeps a single subscription although both Awake and Start
            // subscribe.
            WelrinorSingleton<DeviceOrientationMonitor>.Instance.OrientationChanged -= Refresh;
            WelrinorSingleton<DeviceOrientationMonitor>.Instance.OrientationChanged += Refresh;
            // Start applies the current orientation; Awake only subscribes.
            Refresh();
        }

        void Awake()
        {
            WelrinorSingleton<DeviceOrientationMonitor>.Instance.OrientationChanged -= Refresh;
            WelrinorSingleton<DeviceOrientationMonitor>.Instance.OrientationChanged += Refresh;
        }

        void OnDestroy()
        {
            if (WelrinorSingleton<DeviceOrientationMonitor>.HasInstance)
                WelrinorSingleton<DeviceOrientationMonitor>.Instance.OrientationChanged -= Refresh;
        }

        void Refresh()
        {
            var value = false;
            // A NONE orientation counts as a match, so the object stays visible.
            if (WelrinorSingleton<DeviceOrientationMonitor>.Instance.orientation == DeviceOrientationMonitor.Orientation.NONE)
            {
                value = true;
            }
            else if (WelrinorSingleton<DeviceOrientationMonitor>.Instance.orientation == visibleOrientation)
            {
                value = true;
            }
            gameObject.SetActive(value);
        }
    }
}
