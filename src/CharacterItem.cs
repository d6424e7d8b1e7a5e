/*
 * Drives a Spine-animated player character through gameplay states: it walks or waits into place
 * at game start, idles, aims, reacts to hits, wins, loses and throws power-ups. Gameplay code
 * calls the IGameplayAnim methods. They pick an animation and sound and play it on track 0 through
 * PlayAnim. Spine completion callbacks, hooked in SetAnimationState, lead back into
 * animationCheck, which returns the character to idle or an end-of-game pose. Spine event
 * callbacks drive SpawnPowerUp and ThrowPowerUp, which move the power-up object. While a power-up
 * animation plays, a flag blocks every other animation until that animation completes.
 */
using System;
using System.Collections.Generic;
using Welrinor;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class CharacterItem : MonoBehaviour, IGameplayAnim
{
    #region Variables

    [SerializeField] private SkeletonAnimation spineAnimation;
    [SerializeField] private WelrinorAudioSource audioSource;
    public SkeletonAnimation handSpineAnimator;
    public CharacterTheme me;
    /// <summary>
    /// Cached from spineAnimation by SetAnimationState; it stays null until Start runs or until the
    /// first PlayAnim call.
    /// </summary>
    private AnimationState spineAnimationState;

    /// <summary>
    /// While true, PlayAnim drops every request. SetPowerupAnim sets it, and it is cleared when a
    /// power-up animation completes.
    /// </summary>
    private bool isPlayingPowerUpAnimation;
    public bool moveMe;

    [SerializeField] private GameObject shadow;

    [SerializeField] private BoneFollower powerupPlace;
    [SerializeField] [SpineBone("", "skeletonRenderer")] private String powerupBone;
    [SerializeField] private int powerUpZorder = 11;

    [SpineEvent()]
    [SerializeField]
    private string spawnPowerUpEvent = string.Empty;

    [SpineEvent()]
    [SerializeField]
    private string throwPowerUpEvent = string.Empty;

    public Vector3 startPosition = Vector3.zero;
    public Vector3 endPosition = Vector3.zero;

    [SerializeField] private float TOTAL_MOVE_TIME = 1.9f;

    /// <summary>
    /// Seconds after Throw before the character returns to idle, measured by throwTime in Update.
    /// </summary>
    private float throwDuration = 1.5f;
    private float throwTime;
    private bool isThrow, isFinal, isWin;
    #endregion

    #region Unity Methods

    /// <summary>
    /// The character is hidden at load until GameStarting activates it; a moving character first
    /// snaps back to startPosition.
    /// </summary>
    private void Awake()
    {
        if (moveMe)
            transform.localPosition = startPosition;
        gameObject.SetActive(false);
    }

    private void Start()
    {
        SetAnimationState();
    }

    /// <summary>
    /// Unhooks the Spine callbacks and cancels this object's tweens, so pending PlayNormal or
    /// crying callbacks do not run after destruction.
    /// </summary>
    protected void OnDestroy()
    {
        if (this != null)
        {
            if (spineAnimationState != null)
            {
                spineAnimationState.Complete -= SpineAnimationState_Complete;
                spineAnimationState.Event -= SpineAnimationState_Event;
            }
        }
        LeanTween.cancel(gameObject);
    }

    private void PlayNormal()
    {
        if (this != null)
        {
            shadow.SetActive(true);
            ((IGameplayAnim)this).Normal();
        }
    }

    private void Update()
    {
        FixingThrowAnimation();
    }

    void FixingThrowAnimation()
    {
        // The throw timer only runs while isThrow is set and remainBubbleShoot + 2 is at least 1.
        if (!isThrow || WelrinorSingletonScene<GameplayController>.Instance.remainBubbleShoot + 2 < 1) return;

        // throwTime grows by frame time until it passes throwDuration. For example, at 60 fps it
        // needs about 90 frames to exceed 1.5 s, and then idle is restored once.
        if (throwTime < throwDuration)
            throwTime += Time.deltaTime;
        else if (throwTime > throwDuration)
        {
            PlayNormal();
            isThrow = false;
        }
    }

    #endregion

    #region Public Methods

    void IGameplayAnim.GameStarting()
    {
        // On a second witch attack the walk is skipped: the character is placed at endPosition and
        // goes straight to idle.
        if (LevelSelectController.IsSecondWitchAttack)
        {
            transform.localPosition = endPosition;
            PlayNormal();
            return;
        }
        gameObject.SetActive(true);
        var animName = "Walk";
        // The walk lasts twice the Walk clip length. With a 0.95 s clip the move takes 1.9 s, and
        // the looping clip plays twice.
        TOTAL_MOVE_TIME = 2 * AnimCtrl.GetAnimationDuration(spineAnimation, animName);
        PlayAnim(AnimCtrl.IsValidAnimation(spineAnimation, animName) ? animName : "Walk", true);
        // Moving characters tween to endPosition, and stationary ones wait the same time; either
        // way PlayNormal runs at the end.
        if (moveMe)
            LeanTween.moveLocal(gameObject, endPosition, TOTAL_MOVE_TIME).setOnComplete(PlayNormal);
        else
            LeanTween.delayedCall(gameObject, TOTAL_MOVE_TIME, PlayNormal);
    }

    /// <summary>
    /// Only starts the throw timer; the return to idle happens in Update.
    /// </summary>
    void IGameplayAnim.Throw()
    {
        throwTime = 0f;
        isThrow = true;
    }

    void IGameplayAnim.BirdLanded(bool final)
    {
        isFinal = final;
    }

    void IGameplayAnim.Normal()
    {
        audioSource.Stop();
        // Under tension the tensed idle is used. Otherwise a weighted random pick with weight 80
        // chooses between the two idle clips.
        var newAnim = WelrinorSingletonScene<GameplayAnimReporter>.Instance.IsTension
            ? "Idle_Tensed"
            : WelrinorRandom.getRandomWeightageBool(80)
                ? AnimName.PlayerAnimation.Idle[0]
                : AnimName.PlayerAnimation.Idle[1];
        var currAnim = GetCurrentAnimation();
        // Skipping an unchanged animation keeps a looping idle from restarting at its first frame.
        if (currAnim == newAnim)
            return;
        PlayAnim(newAnim, true);
    }

    void IGameplayAnim.Win()
    {
        // isWin lets the win animation start only once per instance, even though animationCheck
        // may call Win again.
        if (isWin)
            return;
        audioSource.Stop();
        isWin = true;
        isThrow = false;
        var winAnim = AnimName.PlayerAnimation.Win;
        // PlrCharacter_1 plays its win loop at 0.8 speed. That time scale stays on the
        // AnimationState until the next PlayAnim.
        PlayAnim(winAnim, true, me == CharacterTheme.PlrCharacter_1 ? 0.8f : 1f);
    }

    void IGameplayAnim.WinOver()
    {
    }

    void IGameplayAnim.Lose()
    {
        isThrow = false;
        audioSource.Stop();
        PlayAnim("Continue", true);
    }

    void IGameplayAnim.Continue()
    {
        PlayNormal();
    }

    void IGameplayAnim.GameOver()
    {
        audioSource.Stop();
        // Crying starts after 1 s. The null check uses Unity's destroyed-object comparison in case
        // the object is already gone.
        LeanTween.delayedCall(gameObject, 1f,
            () =>
            {
                if (this != null)
                {
                    PlayAnim("GameOver_Crying", true);
                }
            });
    }

    void IGameplayAnim.Aim()
    {
        audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxCharacter.aim, 0.3f, true);
        PlayAnim("Aim", true);
    }

    void IGameplayAnim.Special(SpecialState specialState)
    {
        // Each reaction is non-looping. When it completes, SpineAnimationState_Complete routes to
        // animationCheck, which picks idle or an end pose.
        switch (specialState)
        {
            case SpecialState.BirdRescued:
                PlayAnim("Happy-PenguinRescued");
                audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxCharacter.birdRescured, 1f, false);
                break;

            case SpecialState.EnemyHit:
                PlayAnim("Happy-EnemyHit");
                break;

            case SpecialState.Combo:
                PlayAnim("Happy-Bubble-ComboHit");
                audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxCharacter.bubbleCombo, 1f, false);
                break;

            case SpecialState.BubbleHit:
                PlayAnim("Happy-BubbleHit");
                audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxCharacter.bubbleHit, 0.5f, false);
                break;

            case SpecialState.BubbleMiss:
                PlayAnim("Sad-BubbleMiss");
                break;
        }
    }

    #endregion

    #region Private Methods

    private void SetAnimationState()
    {
        spineAnimation.Initialize(false);
        spineAnimationState = spineAnimation.AnimationState;

        // Each handler is removed before it is added, so a repeat call from PlayAnim cannot
        // subscribe it twice.
        spineAnimationState.Complete -= SpineAnimationState_Complete;
        spineAnimationState.Complete += SpineAnimationState_Complete;

        spineAnimationState.Event -= SpineAnimationState_Event;
        spineAnimationState.Event += SpineAnimationState_Event;
    }

    private void PlayAnim(String animName, bool loop = false, float timeScale = 1)
    {
        // Requests made during a power-up throw are dropped so the throw is not cut off. The state
        // is created lazily if Start has not run yet.
        if (isPlayingPowerUpAnimation) return;

        if (spineAnimationState == null) SetAnimationState();
        if (spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName))
        {
            spineAnimationState.SetAnimation(0, animName, loop);
            // TimeScale applies to the whole AnimationState, so each call resets the speed, for
            // example back to 1 after the 0.8 win loop.
            spineAnimationState.TimeScale = timeScale;
        }
        else Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
    }

    /// <summary>
    /// Queues animName after the current entry on track 0. Unlike PlayAnim, it ignores the power-up
    /// flag and never creates the state.
    /// </summary>
    private void AddAnim(String animName, bool loop = false, float timeScale = 1, float delay = 0)
    {
        if (spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName))
        {
            spineAnimationState.AddAnimation(0, animName, loop, delay);
            spineAnimationState.TimeScale = timeScale;
        }
        else Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
    }

    /// <summary>
    /// Spine raises Complete at the end of every loop. A looping Idle[1] therefore re-rolls the
    /// idle choice each cycle, while Idle[0] keeps looping.
    /// </summary>
    private void SpineAnimationState_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == "Happy-PenguinRescued" ||
            trackEntry.Animation.name == "Happy-EnemyHit" ||
            trackEntry.Animation.name == "Happy-Bubble-ComboHit" ||
            trackEntry.Animation.name == "Happy-BubbleHit" ||
            trackEntry.Animation.name == "Sad-BubbleMiss")
            animationCheck();
        else if (trackEntry.Animation.name == AnimName.PlayerAnimation.Idle[1])
            animationCheck();
        else if (trackEntry.Animation.name == "Powerup-Throwing" ||
                 trackEntry.Animation.name == "PickingPowerup" ||
                 trackEntry.Animation.name == "Powerup-Throwing" + 4)
        {
            // The flag must be cleared before animationCheck runs, or its PlayAnim call would be
            // ignored.
            isPlayingPowerUpAnimation = false;
            animationCheck();
        }
    }

    private void SpineAnimationState_Event(TrackEntry trackEntry, Event e)
    {
        // Event names come from the serialized fields: the spawn event attaches the power-up to
        // the bone, and the throw event sends it to the cannon.
        if (e.Data.Name == spawnPowerUpEvent)
        {
            SpawnPowerUp();
        }
        else if (e.Data.Name == throwPowerUpEvent)
        {
            ThrowPowerUp();
        }
    }

    private SkeletonRenderer GetSkeletonRenderer()
    {
        return spineAnimation.GetComponent<SkeletonRenderer>();
    }

    private String GetBoneName()
    {
        return powerupBone;
    }

    private String GetCurrentAnimation()
    {
        // Expects an entry on track 0, and reads it through spineAnimation.state rather than
        // through the cached field.
        return spineAnimation.state.GetCurrent(0).Animation.name;
    }

    /// <summary>
    /// Chooses the follow-up pose: idle while the game runs, the win loop if the final bird landed,
    /// otherwise looping crying.
    /// </summary>
    private void animationCheck()
    {
        if (!WelrinorSingletonScene<GameplayController>.Instance.gameEnded)
        {
            PlayNormal();
        }
        else if (isFinal)
        {
            if (this != null)
                ((IGameplayAnim)this).Win();
        }
        else
        {
            PlayAnim("GameOver_Crying", true);
        }
    }

    public void SetPowerupAnim(float speed = 1f)
    {
        // PlayAnim runs before the flag is set because it returns early while the flag is true.
        // speed becomes the state's time scale.
        PlayAnim("Powerup-Throwing", false, speed);
        isPlayingPowerUpAnimation = true;
    }

    private void SpawnPowerUp()
    {
        // The position tween is turned off and the BoneFollower on, so the power-up rides the
        // bone. Its first child becomes the boost bubble at powerUpZorder.
        powerupPlace.GetComponent<_TweenPosition>().enabled = false;
        powerupPlace.enabled = true;
        WelrinorSingletonScene<GameplayController>.Instance.SetBoostBubble(powerupPlace.transform.GetChild(0), powerUpZorder);
    }

    private void ThrowPowerUp()
    {
        // The follower is turned off so only the tween moves the power-up, from its world position
        // to the cannon in 0.5 s, after which the boost bubble is marked loaded.
        powerupPlace.enabled = false;
        var tp = powerupPlace.GetComponent<_TweenPosition>();
        tp.enabled = true;
        tp.Tween(new List<Vector3> { powerupPlace.transform.position, WelrinorSingletonScene<GameplayController>.Instance.canon.transform.position }, false, 0.5f,
            () => { WelrinorSingletonScene<GameplayController>.Instance.BoostBubbleLoaded(); });

        // 0.05 s later the loaded bubble, if there is one, gets rendering order 2.
        LeanTween.delayedCall(gameObject, 0.05f, () =>
        {
            if (WelrinorSingletonScene<GameplayController>.Instance._loadedBubble != null)
            {
                WelrinorSingletonScene<GameplayController>.Instance._loadedBubble.UpdateRenderingOrder(2);
            }
        });
    }

    #endregion
}
