/*
 * Extends the base button with an interactable flag that reads false when no Button is cached, and
 * a way to fire the click from code. After each click, it passes the button and time to
 * WelrinorTween.ButtonInteractable when that singleton exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace Welrinor
{
    [RequireComponent(typeof(Button))]
    public class WelrinorButtonInteractable : WelrinorButtonBase
    {
        public float time = 0.5f;

        public bool IsInteractable
        {
            get
            {
                return (button != null && button.interactable);
            }
            set
            {
                if (button != null)
                {
                    button.interactable = value;
                }
            }
        }

        /// <summary>
        /// Invokes every onClick listener, which includes OnClick while the component is enabled.
        /// </summary>
        public void FireClick() 
        {
            button.onClick.Invoke();
        }


        /// <summary>
        /// Hides the base OnEnable. Every re-enable makes the button interactable again, whatever
        /// state it was left in.
        /// </summary>
        new
        protected void OnEnable()
        {
            base.OnEnable();
            IsInteractable = true;
        }

        protected override void OnClick()
        {
            base.OnClick();

            if (WelrinorSingleton<WelrinorTween>.HasInstance)
            {
                WelrinorSingleton<WelrinorTween>.Instance.ButtonInteractable(button, time);
            }
        }
    }
}
