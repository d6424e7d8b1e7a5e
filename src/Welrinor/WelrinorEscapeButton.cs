/*
 * Registers with the escape handler while enabled, so an escape press clicks the button as if
 * tapped, but only while it is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    [RequireComponent(typeof(Button))]
    public class WelrinorEscapeButton : WelrinorButtonInteractable, IEscape
    {
        private const float DISABLE_ESCAPE_TIME = 2f;

        new
        void OnEnable()
        {
            base.OnEnable();
            WelrinorSingleton<WelrinorEscape>.Instance.Add(this);
        }

        new
        void OnDisable()
        {
            base.OnDisable();

            // Because of the HasInstance check, disabling works even when no escape handler
            // exists.
            if (WelrinorSingleton<WelrinorEscape>.HasInstance)
            {
                WelrinorSingleton<WelrinorEscape>.Instance.Remove(this);
            }
        }

        #region IEscape implementation

        void IEscape.Escaped()
        {
            if (IsInteractable)
            {
                FireClick();
            }
        }

        #endregion
    }
}
