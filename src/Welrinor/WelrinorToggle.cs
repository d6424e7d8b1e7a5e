/*
 * Mirrors a Unity Toggle's state into visuals. While enabled, it listens to the toggle's value
 * changes and either puts the on or off sprite on valueImage or, when no image is set, activates
 * onObj or offObj. Toggle flips the current state through the same path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    public class WelrinorToggle : MonoBehaviour
    {
        public Sprite on, off;
        public Image valueImage;
        public Toggle myToggle;

        public GameObject onObj, offObj;

        protected void OnEnable()
        {
            if (myToggle == null)
            {
                myToggle = GetComponent<Toggle>();
            }

            if (myToggle == null)
            {
                WelrinorLog.Error(gameObject.name + " - please attach toggle");
                return;
            }

            // OnDisable removes this listener, so repeated enable and disable cycles do not stack
            // duplicate listeners.
            myToggle.onValueChanged.AddListener(SetToggle);
        }

        protected void OnDisable()
        {
            if (myToggle != null && myToggle.onValueChanged != null)
            {
                myToggle.onValueChanged.RemoveListener(SetToggle);
            }
        }

        public virtual void SetToggle(bool value)
        {
            // Unity's Toggle raises onValueChanged only when the value actually changes, so
            // setting it again from inside the listener does not recurse.
            myToggle.isOn = value;

            if (valueImage != null)
            {
                if (value)
                {
                    valueImage.overrideSprite = on;
                }
                else
                {
                    valueImage.overrideSprite = off;
                }
            }
            else 
            {
                if (onObj != null)
                {
                    onObj.SetActive(value);
                }
                if (offObj != null)
                {
                    offObj.SetActive(!value);
                }
            }
        }

        public void Toggle()
        {
            SetToggle(!myToggle.isOn);
        }
    }
}
