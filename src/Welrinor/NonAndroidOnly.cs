/*
 * Destroys its GameObject as soon as Awake runs.
 */
using UnityEngine;

namespace Welrinor
{
    public class NonAndroidOnly : MonoBehaviour
    {
        void Awake()
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }
}
