/*
 * Drives the in-level score panel: the score text, a fill bar and three star flags. Initialize
 * places the flags and sets their starting state from GameplayController's star targets and
 * current score. While the panel is enabled, WelrinorUpdateManager calls WelrinorUpdate every 0.05
 * s, and it does work only when the score has changed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor
{
    public class GameplayScoreBoard : MonoBehaviour, IUpdate
    {
        private const float STAR_X_POS_END = 473f;

        public GameplayController controller;

        public WelrinorText scoreText;
        public GameObject[] StarTargetFlags;
        public Sprite fillStar;
        public Sprite emptyStar;

        public Image progressBar;
        
        private int? updaterIndex;
        private bool[] starsUnlocked = new bool[3];

        /// <summary>
        /// -1 matches no real score, so the first update after Initialize always refreshes the text
        /// and the bar.
        /// </summary>
        private int prevScore = -1;
        private int[] StarTargetScores { get { return controller.starTargets; } }
        private int CurrentScore{ get { return controller.currentScore; } }
        
        public void Initialize()
        {
            //record
            prevScore = -1;

            //setting star pos
            //normally the star position = 473 when score reach 3 star
            //we specific only calculate star 1 and 2
            var maxScore = 1.05f * StarTargetScores[2];
            RectTransform starRect;
            // Flags 1 and 2 are placed along 0–473 in proportion to their target over 105% of the
            // third target. With targets 1000, 2000 and 4000 the scale is 4200, so they land near
            // x 112.6 and x 225.2.
            for (int i = 0; i < 2; i++)
            {
                starRect = StarTargetFlags[i].GetComponent<RectTransform>();
                starRect.anchoredPosition = new Vector2(StarTargetScores[i] / maxScore * STAR_X_POS_END, starRect.anchoredPosition.y);
            }

            //star 3
            starRect = StarTargetFlags[2].GetComponent<RectTransform>();
            // The third flag is pinned at 449 instead of being scaled.
            starRect.anchoredPosition = new Vector2(449, starRect.anchoredPosition.y);

            //set progress bar
            progressBar.fillAmount = 0.04f;
            //reset star
            for (int i = 0; i < 3; i++)
            {
                starsUnlocked[i] = false;
                StarTargetFlags[i].GetComponent<Image>().sprite = emptyStar;
                StarTargetFlags[i].GetComponent<Animation>().Stop(); 
            }

            // Set the star unlocked status to number for not drop stat if player reach target between screen
            for (int i = 0; i < 3; i++)
            {
                // The comparison is strict, so a score equal to a target does not earn that star.
                // Stars already earned are shown filled and tilted with no animation, so
                // re-initializing neither replays nor drops them.
                var state = CurrentScore > StarTargetScores[i];
                starsUnlocked[i] = state;
                StarTargetFlags[i].GetComponent<Image>().sprite = state ? fillStar : emptyStar;
                StarTargetFlags[i].transform.localEulerAngles = state ? new Vector3(0,0,-19.716f) : Vector3.zero;
                var pos = StarTargetFlags[i].GetComponent<RectTransform>();
                pos.anchoredPosition = new Vector2(pos.anchoredPosition.x, state ? pos.anchoredPosition.y : -3.7f);
                StarTargetFlags[i].GetComponent<Animation>().Stop();
            }
        }

        protected void OnEnable()
        {
            updaterIndex = WelrinorUpdateManager.Register(this, 0.05f, true);
        }

        protected void OnDisable()
        {
            // DeRegister's return value replaces the stored registration index.
            updaterIndex = WelrinorUpdateManager.DeRegister(updaterIndex);
        }

        void IUpdate.WelrinorUpdate()
        {
            if (CurrentScore != prevScore)
            {
                for (var i = 0; i < 3; i++)
                {
                    // Stars only turn on here. Each plays its animation once, on the update that
                    // first sees the score pass its target.
                    if (!starsUnlocked[i] && CurrentScore > StarTargetScores[i])
                    {
                        starsUnlocked[i] = true;
                        StarTargetFlags[i].GetComponent<Animation>().Play();

                        if (fillStar != null)
                        {
                            StarTargetFlags[i].GetComponent<Image>().sprite = fillStar;
                        }
                    }
                }
                prevScore = CurrentScore;
                // The bar shows the score over the third target, kept within 0.04–1: 3000 of 4000
                // gives 0.75, 0 gives 0.04 and 5000 gives 1.
                progressBar.fillAmount = Mathf.Clamp((float)CurrentScore / StarTargetScores[2], 0.04f, 1f);
                scoreText.Set(CurrentScore.ToString());
            }
        }
    }
}
