/*
 * Destroys its GameObject in Awake when in play mode, logging the object's name first.
 */
using UnityEngine;

namespace Welrinor
{
    public class IosOnly : MonoBehaviour
    {
        void Awake()
        {
            if (Application.isPlaying && gameObject != null)
            {
                WelrinorLog.Dbg("Destroying: " + gameObject.name);
                Destroy(gameObject);
            }
        }
    }
}
