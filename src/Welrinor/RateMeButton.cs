/*
 * A rate button that removes itself once rating prompts are no longer wanted and shows a
 * replacement object in its place. On click, it opens the native rate page when that is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    public class RateMeButton : WelrinorButtonInteractable
    {
        public GameObject backupObjOnDestroy;
        public bool showNativePopup = false;
        public bool destroyIfRated = true;

        void Awake()
        {
            base.Awake();

            if (backupObjOnDestroy != null)
            {
                backupObjOnDestroy.SetActive(false);
            }

            // Destroy takes effect later, so deactivating first hides the button in this frame.
            if (!UniRate.Instance.ShouldPromptForRating() && destroyIfRated)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);

                if (backupObjOnDestroy != null)
                {
                    backupObjOnDestroy.SetActive(true);
                }
            }
        }

        protected override void OnClick()
        {
            base.OnClick();


            // The native page is tried only when enabled. The regular page opens when the native
            // option is off or the native call returns false.
            if (!showNativePopup || !UniRate.Instance.OpenNativeRatePage())
            {
                UniRate.Instance.OpenRatePage();
            }
        }
    }


}
