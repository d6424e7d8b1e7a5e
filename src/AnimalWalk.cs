/*
 * Runs a decorative background animal along a spline path. On enable it collects the child animals
 * the player has unlocked, hides every one, and picks one for the current level. After a 7 to 12
 * second delay (1 second when isTest is set) it starts a loop. Each pass shows the chosen animal,
 * picks a random direction, starts the spline mover and schedules the next pass 40 to 60 seconds
 * later. Every timer is a LeanTween call bound to this object, so cancelling them on disable ends
 * the loop, and GameOver stops it at the next pass.
 */
using System.Collections.Generic;
using Welrinor;
using SWS;
using UnityEngine;

public class AnimalWalk : MonoBehaviour
{
    private bool isTest;

    private splineMove animalMover;

    public List<AnimalAnimator> unlockedAnims;

    public AnimalAnimator[] myAnimals;

    /// <summary>
    /// Direction of the current pass; set at random in ShowAnimal and read by the corner callbacks.
    /// </summary>
    private bool isStraight;

    public AnimalAnimator animal;

    private bool isGameOver;

    /// <summary>
    /// Shows the mover only when the current pass runs straight; RightCorner is the mirror case.
    /// </summary>
    public void LeftCorner()
    {
        this.animalMover.gameObject.SetActive((this.isStraight) ? true : false);
    }

    public void RightCorner()
    {
        this.animalMover.gameObject.SetActive((!this.isStraight) ? true : false);
    }

    public void GameOver()
    {
        this.isGameOver = true;
    }

    /// <summary>
    /// Stops the mover and the animation at once, then resumes both after delay seconds; the timer
    /// is tied to this object, so disabling it cancels the resume.
    /// </summary>
    private void PauseAnim(float delay)
    {
        this.animalMover.Pause(0f);
        if (this.animal != null)
        {
            this.animal.StopAnim();
        }

        LeanTween.delayedCall(base.gameObject, delay, delegate
       {
           if (this.animal != null)
           {
               this.animal.StartAnim();
           }

           this.animalMover.Resume();
       });
    }

    private void Awake()
    {
        this.animalMover = base.GetComponentInChildren<splineMove>();
        this.unlockedAnims = new List<AnimalAnimator>();
        // Includes inactive children, since OnEnable hides every animal and only one is ever
        // activated.
        this.myAnimals = base.GetComponentsInChildren<AnimalAnimator>(true);
    }

    private void OnEnable()
    {
        // Cancels any timers left from an earlier enable, so the show loop never runs twice.
        this.OnDisable();
        this.unlockedAnims.Clear();
        foreach (AnimalAnimator animalAnimator in this.myAnimals)
        {
            if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(animalAnimator.me))
            {
                this.unlockedAnims.Add(animalAnimator);
            }

            animalAnimator.gameObject.SetActive(false);
        }

        // With the setting off or nothing unlocked, the whole walker disables itself.
        if (WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn && this.unlockedAnims.Count > 0)
        {
            this.EnableAnimal(null);
            this.SetAnimalForLevel();
            LeanTween.delayedCall(base.gameObject, (!this.isTest) ? UnityEngine.Random.Range(7f, 12f) : 1f, delegate
           {
               this.ShowAnimal();
           });
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        LeanTween.cancel(base.gameObject);
    }

    private void SetAnimalForLevel()
    {
        Animals animals = WelrinorSingleton<UnlockManager>.Instance.ToUnlockAnimal(GlobalData.GetCurrentLevel(), false);
        if (animals != Animals.AnimalNone)
        {
            foreach (AnimalAnimator animalAnimator in this.unlockedAnims)
            {
                if (animalAnimator.me == animals)
                {
                    this.animal = animalAnimator;
                    break;
                }
            }
        }

        // animal is never reset, so an animal chosen on an earlier enable is kept when the level
        // maps to none.
        if (this.animal == null)
        {
            this.animal = WelrinorRandom.pickRandom<AnimalAnimator>(this.unlockedAnims);
        }
    }

    private void ShowAnimal()
    {
        if (this.isGameOver)
        {
            return;
        }

        // True runs the path forward with the mover turned 180 degrees; false runs it in reverse
        // at 0 degrees.
        this.isStraight = WelrinorRandom.getRandomBool();
        this.EnableAnimal(this.animal);
        this.animalMover.reverse = !this.isStraight;
        this.animalMover.transform.rotation = Quaternion.Euler(new Vector3(0f, (!this.isStraight) ? 0f : 180f, 0f));
        this.animalMover.StartMove();
        LeanTween.delayedCall(base.gameObject, this.AnimalRepeatRate(), delegate
       {
           this.ShowAnimal();
       });
    }

    private void EnableAnimal(AnimalAnimator toShow = null)
    {
        foreach (AnimalAnimator animalAnimator in this.unlockedAnims)
        {
            if (animalAnimator != null)
            {
                animalAnimator.gameObject.SetActive(false);
            }
        }

        if (toShow != null)
        {
            toShow.gameObject.SetActive(true);
            toShow.StartAnim();
        }
    }

    private float AnimalRepeatRate()
    {
        if (this.isTest)
        {
            return UnityEngine.Random.Range(18f, 22f);
        }

        return UnityEngine.Random.Range(40f, 60f);
    }
}
