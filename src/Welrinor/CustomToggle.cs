using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    /// <summary>
    /// A WelrinorToggle that can also be set from code without telling the toggle's listeners,
    /// e.g. when a settings panel shows the saved values.
    /// </summary>
    public class CustomToggle : WelrinorToggle
    {
        public void SetToggle(bool value, bool notify)
        {
            if (myToggle == null)
            {
                myToggle = GetComponent<Toggle>();
            }

            if (notify)
            {
                SetToggle(value);
                return;
            }

            // The listeners are set aside while the value changes, then put back.
            var listeners = myToggle.onValueChanged;
            myToggle.onValueChanged = new Toggle.ToggleEvent();
            SetToggle(value);
            myToggle.onValueChanged = listeners;
        }
    }
}
