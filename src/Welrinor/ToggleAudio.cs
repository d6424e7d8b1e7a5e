using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Enables or disables the AudioSource on this object, starting playback when enabling if
    /// nothing is playing; Awake applies initialValue.
    /// </summary>
    public class ToggleAudio : MonoBehaviour
    {
        AudioSource myAudio;
        public bool initialValue = true;

        void Awake()
        {
            myAudio = GetComponent<AudioSource>();
            Toggle(initialValue);
        }


        public void Toggle(bool value)
        {
            if (myAudio != null)
            {
                // Disabling only turns the component off; no Stop call is made here.
                if (myAudio.enabled != value)
                {
                    myAudio.enabled = value;
                }
                if (value && !myAudio.isPlaying)
                {
                    myAudio.Play();
                    myAudio.Play();
                }
            }
        }
    }

}
