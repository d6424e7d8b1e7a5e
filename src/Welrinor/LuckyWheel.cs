/*
 * Runs an eight-section prize wheel. Initialize picks the prize index, turns it into that
 * section's centre angle and enables input. TapDown and TapUp time the press, and Spin turns it
 * into a peak speed; when the speed-up tween ends, it sets a constant deceleration that stops the
 * wheel on the target angle. Update turns the wheel each frame, drives the arrow kick and the
 * power bar, and WheelStopped maps the final angle to a section index for the result callback. A
 * coroutine replays the spin sound at an interval tied to the current speed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Welrinor
{
    public class LuckyWheel : MonoBehaviour
    {
        public TweenMe canSpinGameObject;
        public RectTransform wheelImage;
        public Image arrow;
        [SerializeField]ProgressBar_Controller tapPowerBar;
        [SerializeField]Image progressBar;
        [SerializeField]GameObject forceInputBtn;

        public const int MAX_PRIZES = 8;

        /// <summary>
        /// Peak speed in degrees per second for each second of press; the press is clamped to
        /// 0.5..3 s, so speeds run from 150 to 900.
        /// </summary>
        const float FORCE_MULTIPLIER = 300.0f;

        const float SPEED_RISE_TIME = 2.0f;
        const float SPEED_DOWN_TIME = 4.0f;

        const float MIN_PRESS_TIME = 0.5f;
        const float MAX_PRESS_TIME = 3f;

        bool isStoppingWheel = false;

        /// <summary>
        /// MinValue means no press yet, so TapUp returns early on a release without a press.
        /// </summary>
        float tapDownTime = float.MinValue;

        /// <summary>
        /// Replaced by Initialize with the centre of the chosen section.
        /// </summary>
        float targetAngle = 60f;
        const float DISTANCE_FRAME_ADJUSTMENT = 1.008f; //frame rate issues between editor and device force adjustment

        /// <summary>
        /// Hook angles in degrees; with EnableKick, the arrow tilts while the wheel is within
        /// hookWidthHalf of one of them.
        /// </summary>
        float[] hookPositions = new float[] { 0, 90f, 180f, 270f };
        float hookWidthHalf = 10f;
        float hookHitTime = 0.06f;

        bool isTapDown = false;
        float rotationSpeed = 0.0f;
        float angleTilt = 0.0f;

        //The desired de-acceleration for stopping  the wheel.
        float desiredDeAcceleration = 0;

        System.Action<int> OnResult = null;
        System.Action OnSpin = null;
        System.Action OnStart = null;

        WelrinorAudioSource audioSource;

        public bool EnableKick = false;
        public bool CanSpin = false;
        /// <summary>
        /// Set on a spin only when OnSpin exists, and cleared in WheelStopped only when OnResult
        /// exists; the spin sound plays only while it is true.
        /// </summary>
        bool isWheelRotating = false;
        float initialAngle = 0;

        bool isKicking = false;
        int? kickId = null;
        Coroutine wheelSoundCoroutine = null;

        #region public properties we care about
        public bool isRotating
        {
            get
            {
                // Rotating means the speed is above zero, so TapUp can't start a second spin while
                // the wheel is still moving.
                return rotationSpeed > 0;
            }
        }
        #endregion

        #region initializing
        void Awake()
        {
            audioSource = GetComponent<WelrinorAudioSource>();
            canSpinGameObject.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            rotationSpeed = 0.0f;

            // The input button is shown only when spins remain.
            if (ItemManager.Spins > 0)
            {
                forceInputBtn.SetActive(true);
            }
            else
            {
                forceInputBtn.SetActive(false);
            }
        }

        public void Initialize(int expectedPrice, System.Action onStart, System.Action onSpin, System.Action<int> onFinished)
        {
            if (expectedPrice < 0 || expectedPrice >= MAX_PRIZES)
            {
                Debug.LogError("Wheel.Initialize. Result must be with 0 and " + MAX_PRIZES);
                // Out-of-range prizes are clamped; for example, 9 becomes 7.
                expectedPrice = Mathf.Clamp(expectedPrice, 0, MAX_PRIZES - 1);
            }

            OnStart = onStart;
            OnSpin = onSpin;
            OnResult = onFinished;

            float anglePerSection = 360f / MAX_PRIZES;
            targetAngle = anglePerSection * (expectedPrice + 0.5f); //plus half since we want it stopping in the center of section.

            // OnEnable resets the speed, and the button is then forced on whatever the spin count.
            OnEnable();

            CanSpin = true;
            canSpinGameObject.Show();

            forceInputBtn.SetActive(true);
            tapPowerBar.gameObject.SetActive(true);
            progressBar.fillAmount = 0.04f; //min fill amount
        }
        #endregion

        #region implementation of the dragging state
        public void TapDown()
        {
            if (!CanSpin)
                return;

            // A second TapDown while still pressed acts as the release.
            if (isTapDown)
            {
                TapUp();
                return;
            }

            tapDownTime = Time.realtimeSinceStartup;
            isTapDown = true;
            // Called without a null check, so Initialize must have supplied onStart.
            OnStart();
        }

        public void TapUp()
        {
            if (!CanSpin)
                return;
            isTapDown = false;

            if (tapDownTime <= 0 || isRotating)
                return;

            float tapDelta = Time.realtimeSinceStartup - tapDownTime;

            Spin(tapDelta);
        }

        void Spin(float tapDelta)
        {
            CanSpin = false;
            canSpinGameObject.Close(() =>
            {
                if (this != null && canSpinGameObject != null)
                    canSpinGameObject.gameObject.SetActive(false);
            });
          
            if (OnSpin != null)
            {
                isWheelRotating = true;
                OnSpin();
                audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.spinWheel);
                if (wheelSoundCoroutine != null)
                    StopCoroutine(wheelSoundCoroutine);
                wheelSoundCoroutine = StartCoroutine(PlayWheelSoundCoroutine());
            }

            initialAngle = wheelImage.localRotation.eulerAngles.z;

            // For example, a 1 s press gives a peak of 300 deg/s, and a 5 s press is capped at
            // 900.
            tapDelta = Mathf.Clamp(tapDelta, MIN_PRESS_TIME, MAX_PRESS_TIME); //we dont want long press to give us more spin
            float maxSpeed = FORCE_MULTIPLIER * tapDelta;
            LeanTween.value(gameObject, 0, 0.8f * maxSpeed, SPEED_RISE_TIME / 2).setOnUpdate((float val) =>
            {
                rotationSpeed = val;

            });
            // Both tweens start together, each lasting SPEED_RISE_TIME / 2 and writing
            // rotationSpeed; the stop is planned when the second one completes.
            LeanTween.value(gameObject, 0.8f * maxSpeed, maxSpeed, SPEED_RISE_TIME / 2).setOnUpdate((float val) =>
            {
                rotationSpeed = val;
            })
            .setOnComplete(() =>
            {
                // The wheel turns toward smaller angles, so the travel left is current minus
                // target, plus one lap. For example, 100 and 157.5 give -57.5, which becomes
                // 302.5.
                float dist = GetAngle() - targetAngle;
                if (dist < 360)
                    dist += 360;

                dist *= DISTANCE_FRAME_ADJUSTMENT;

                float time = GetDesiredTime(dist, maxSpeed);
                // A constant deceleration from v to 0 over t covers v·t/2, which is why
                // GetDesiredTime uses t = 2d/v; here a = v/t.
                desiredDeAcceleration = maxSpeed / time;

                isStoppingWheel = true;
            });
        }
        //time required to cover certain distance in given speed (within allowed error)
        float GetDesiredTime(float distance, float speed)
        {
            // Tries 0..9 extra laps and keeps the closest time within 4 s of SPEED_DOWN_TIME. For
            // example, d=277.5 and v=300 gives 1.85, 4.25, 6.65... so 4.25 s wins. If no lap count
            // fits, the zero-lap time is used.
            int maxRounds = 10;
            float allowedError = SPEED_DOWN_TIME;
            float bestTime = 0;
            for (int i = 0; i < maxRounds; i++)
            {
                float time = 2 * (i * 360 + distance) / speed;
                float timeError = Mathf.Abs(SPEED_DOWN_TIME - time);
                if (timeError < allowedError || bestTime == 0)
                {
                    allowedError = timeError;
                    bestTime = time;
                }
            }

            return bestTime;
        }

        float GetAngle()
        {
            // Maps the euler z angle into 0..360.
            return (360 + wheelImage.localRotation.eulerAngles.z) % 360;
        }

        void KickHook()
        {
            isKicking = true;
            // Cancels any running arrow tween first, so the kick and the return don't fight over
            // the arrow.
            if (kickId != null)
                LeanTween.cancel(kickId.Value);
            kickId = LeanTween.rotateLocal(arrow.gameObject, new Vector3(0, 0, 15), hookHitTime).id;
        }

        void KickHookEnd()
        {
            isKicking = false;
            if (kickId != null)
                LeanTween.cancel(kickId.Value);
            kickId = LeanTween.rotateLocal(arrow.gameObject, Vector3.zero, hookHitTime).id;
        }

        bool IsTouchingHook(float angle)
        {
            foreach (float hookPos in hookPositions)
            {
                // The bounds are open and wrapped, so the 0 hook catches both 0..10 and
                // 350..360.
                if (Mathf.Abs(Mathf.DeltaAngle(angle, hookPos)) < hookWidthHalf)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region rotating
        private float GetTimeDelta()
        {
            return Time.deltaTime;
        }

        void Update()
        {
            if (isStoppingWheel)
            {
                if (rotationSpeed > 0)
                {
                    //Slow down the wheel
                    rotationSpeed -= GetTimeDelta() * desiredDeAcceleration;
                    // On the frame the speed would go negative, the wheel stops without turning
                    // further, and the angle it holds is the one scored.
                    if (rotationSpeed < 0)
                    {
                        rotationSpeed = 0;
                        isStoppingWheel = false;
                        WheelStopped();
                        return;
                    }
                }
            }

            // A positive speed lowers the angle, so the wheel turns clockwise.
            angleTilt -= rotationSpeed * GetTimeDelta();

            wheelImage.localRotation = Quaternion.Euler(0, 0, initialAngle + angleTilt);


            if (EnableKick)
            {
                float angle = (wheelImage.localRotation.eulerAngles.z + 360) % 360;
                if (IsTouchingHook(angle))
                {
                    if (!isKicking)
                    {
                        KickHook();
                    }
                }
                else
                {
                    if (isKicking)
                    {
                        KickHookEnd();
                    }
                }
            }

            if (isTapDown && !isRotating && tapPowerBar != null)
            {

                float tapDelta = Time.realtimeSinceStartup - tapDownTime;
                // For example, holding for 1.5 s fills half the bar; the fill never drops below
                // 0.04.
                progressBar.fillAmount = Mathf.Clamp(tapDelta / MAX_PRESS_TIME, 0.04f, 1);
            }
        }

        void WheelStopped()
        {
            forceInputBtn.SetActive(false);
            tapPowerBar.gameObject.SetActive(false);

            float angle = (wheelImage.localRotation.eulerAngles.z + 360) % 360;

            float anglePerSection = 360f / MAX_PRIZES;
            float min = 0;
            int index = 0;

            while (min < 360)
            {
                // Each section spans 45°, with index = angle / 45 rounded down. For example, 157.5
                // falls in 135..180, index 3, which is the centre that Initialize set for prize 3.
                if (angle >= min && angle <= min + anglePerSection)
                {
                    if (OnResult != null)
                    {
                        isWheelRotating = false;
                        OnResult(index);
                    }
                    return;

                }
                min += anglePerSection;
                index++;
            }
        }

        void PlayWheelSound()
        {

            if (isRotating && isWheelRotating)
            {
                audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.spinWheel);
                wheelSoundCoroutine = StartCoroutine(PlayWheelSoundCoroutine());
            }
        }
        IEnumerator PlayWheelSoundCoroutine()
        {

            yield return new WaitUntil(() => { return isRotating && isWheelRotating; });
            // Waits one quarter turn at the current speed, for example 0.3 s at 300 deg/s, so the
            // clicks slow as the wheel slows; the wait only runs once the speed is above zero.
            yield return new WaitForSecondsRealtime(90f / rotationSpeed);
            PlayWheelSound();

        }

        #endregion
    }
}
