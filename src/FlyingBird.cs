using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// Drives a bird that flies along a spline and pauses at its points. On enable it gathers the
/// unlocked child animals and picks the one for the current level's next unlock, or else the
/// selected theme. It shows that bird and starts the spline, or disables itself if animals are off
/// in settings or none are unlocked. ScreenPoint and OffScreenPoint pause the mover, play the idle
/// animation and schedule a LeanTween call that resumes flying after a random delay.
/// </summary>
public class FlyingBird: MonoBehaviour
{
	/// <summary>
	/// True from a pause until the scheduled resume runs; Flyaway checks it.
	/// </summary>
	bool isIdle;
    /// <summary>
    /// Id of the latest delayed resume, kept so it can be paused; null until the first pause.
    /// </summary>
    int?ltDelay;
    AnimalItem bird;
    SWS.splineMove birdMover;
    Spine.Unity.SkeletonAnimation spineAnimator;
    public List<AnimalItem> unlockedAnims;
    public AnimalItem[] myAnimals;
    bool isGameOver;

    bool isTest = AppConfig.TEST;

    public void GameOver()
    {
        isGameOver = true;
    }

    public void ScreenPoint()
    {
        // On-screen pauses last 1 to 4 seconds and happen only in game levels.
        if (Welrinor.Constants.Levels.IsGame())
            PauseAnim(UnityEngine.Random.Range(1f, 4f));
        birdMover.transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    public void OffScreenPoint()
    {
        // Once the game is over the object is disabled and no further pause is scheduled.
        if (isGameOver)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // Off-screen pauses last 15 to 25 seconds, or a fixed 5 in test builds.
        PauseAnim(isTest ? 5 : UnityEngine.Random.Range(15f, 25f));
        birdMover.transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    void PauseAnim(float delay)
    {
		isIdle = true;
        birdMover.Pause(0);
        PlayAnim("Idle");
        // Scheduled on this gameObject so that OnDisable's cancel clears it.
        ltDelay = LeanTween.delayedCall(gameObject, delay, () =>
        {
            ResumeAnim();
        }).id;
    }

    void ResumeAnim()
    {
		isIdle = false;
        PlayAnim("Flying");
        birdMover.Resume();
    }

    void Awake()
    {
        birdMover = GetComponentInChildren<SWS.splineMove>();

        unlockedAnims = new List<AnimalItem>();

        myAnimals = GetComponentsInChildren<AnimalItem>(true);
        
    }

   

    void OnEnable()
    {
        unlockedAnims.Clear();
        foreach (AnimalItem item in myAnimals)
        {
            if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(item.me))
            {
                unlockedAnims.Add(item);
            }
            // Every animal starts hidden; EnableBird later shows only the chosen one.
            item.gameObject.SetActive(false);
        }
        if (WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn && unlockedAnims.Count > 0)
        {
            InitializeBird();
            // Pauses the delayed call left from an earlier pause, if any, before the spline
            // restarts.
            if (ltDelay != null)
                LeanTween.pause((int)ltDelay);
            birdMover.StartMove();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    void InitializeBird()
    {
        Animals flyBird = WelrinorSingleton<UnlockManager>.Instance.ToUnlockAnimal(GlobalData.GetCurrentLevel(), false);
        if (flyBird != Animals.None)
        {
            foreach (AnimalItem item in unlockedAnims)
            {
                if (item.me == flyBird)
                {
                    bird = item;
                    break;
                }
            }
        }

        // bird is null here unless the level's animal matched, since OnDisable clears it; if
        // neither choice matches, EnableBird hides all and shows none.
        if (bird == null)
        {
            foreach (AnimalItem item in unlockedAnims)
            {
                if (item.me == FlyBirdThemeController.SELECTED_ANIMAL_THEME)
                {
                    bird = item;
                    break;
                }
            }
        }

        EnableBird(bird);
    }

    void OnDisable()
    {
        // Cleared so the next enable chooses the bird again.
        bird = null;
        LeanTween.cancel(this.gameObject);
    }

    void EnableBird(AnimalItem toShow)
    {
        foreach (AnimalItem a in unlockedAnims)
        {
            if (a != null)
            {
                a.gameObject.SetActive(false);
            }
        }

        if (toShow != null)
        {
            // The shown animal's skeleton becomes the target of every later PlayAnim call.
            spineAnimator = toShow.GetComponent<Spine.Unity.SkeletonAnimation>();
            toShow.gameObject.SetActive(true);
            ResumeAnim();
        }
    }

    void PlayAnim(string name)
	{
        // Does nothing until a skeleton with a ready state is assigned.
        if(spineAnimator != null && spineAnimator.state != null)
            spineAnimator.state.SetAnimation(0, name, true );
    }

    void Flyaway()
	{
		// Acts only during a pause: it halts the pending resume and resumes flight at once.
		if (isIdle && ltDelay != null)
        {
			LeanTween.pause((int)ltDelay);
			ResumeAnim();
        }
	}
}
