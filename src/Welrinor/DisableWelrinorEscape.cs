/*
 * Registers with WelrinorEscape as an escape handler while enabled, and its Escaped handler does
 * nothing.
 */
using UnityEngine;

namespace Welrinor
{
    public class DisableWelrinorEscape : MonoBehaviour, IEscape {
        
        void IEscape.Escaped()
        {
            
        }

        void OnEnable()
        {
            WelrinorSingleton<WelrinorEscape>.Instance.Add(this);
        }

        void OnDisable()
        {
            // Checks HasInstance, so disabling during teardown doesn't reach for an escape manager
            // that is gone.
            if (WelrinorSingleton<WelrinorEscape>.HasInstance)
                WelrinorSingleton<WelrinorEscape>.Instance.Remove(this);
        }
    }
}
