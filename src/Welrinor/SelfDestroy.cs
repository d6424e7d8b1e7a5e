using UnityEngine;

namespace Welrinor
{
    /// <summary>
    /// Destroys or deactivates its GameObject life seconds after Start, and again after each later
    /// enable for objects reused by reactivation.
    /// </summary>
    public class SelfDestroy : MonoBehaviour
    {
        public enum KillType
        {
            DESTROY = 0,
            DEACTIVATE,
        }
        public float life;
        public KillType killType;
        bool isStarted;

        /// <summary>
        /// Must run before Start to take effect, as Kickoff reads life and killType only at Start
        /// and on later enables.
        /// </summary>
        public void Initialize(float life, KillType killType = KillType.DESTROY)
        {
            this.life = life;
            this.killType = killType;
        }

        void Start()
        {
            isStarted = true;
            Kickoff();
        }

        void OnEnable()
        {
            if (isStarted)
                Kickoff();
        }
        void Kickoff()
        {
            if (killType == KillType.DESTROY)
            {
                Destroy(gameObject, life);
            }
            else if (killType == KillType.DEACTIVATE)
            {
                // Invoke finds the method by its name string, so renaming DeActivateMe breaks it.
                Invoke("DeActivateMe", life);
            }
        }

        void DeActivateMe()
        {
            gameObject.SetActive(false);
        }
    }
}
