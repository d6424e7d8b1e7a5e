/*
 * Drives one Spine-animated enemy through the IGameplayAnim callbacks: entry walk, hits, death,
 * idle, win and lose. Awake picks the animation-name set and sound set from the theme and hides
 * the object. GameStarting tweens it from startPosition to endPosition while the entry animation
 * plays, then sets isEntered and switches to idle. PlayNormal does nothing until that entry has
 * finished. After that, the Spine Complete handler returns the enemy to idle when a bubble
 * reaction or a non-final hit animation ends. PlayAnim creates the Spine state on first use, and
 * AddAnim relies on that having happened already.
 */
using UnityEngine;
using Welrinor;
using Spine;
using Spine.Unity;
using System.Collections;
using Spine.Unity.Modules;

public class DragonItem : MonoBehaviour, IGameplayAnim {
    [SerializeField] private SkeletonAnimation spineAnimation;
    public EnemyTheme me;


    Spine.AnimationState spineAnimationState = null;

    /// <summary>
    /// Delay before a hit reaction; every theme currently gives 0 seconds.
    /// </summary>
    private float HitAnimDelay
    {
        get
        {
            switch (me)
            {
                case EnemyTheme.Boss:
                    return 0f;
                case EnemyTheme.MiniBoss:
                    return 0f;
                case EnemyTheme.Minion_Third:
                    return 0f;
                case EnemyTheme.Minion_Second:
                    return 0f;
                case EnemyTheme.Minion_First:
                    return 0f;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Boss and MiniBoss take 2 seconds here, and minions take 0; it times the MiniBoss body drag.
    /// </summary>
    private float DieAnimDelay
    {
        get
        {
            switch (me)
            {
                case EnemyTheme.Boss:
                    return 2f;
                case EnemyTheme.MiniBoss:
                    return 2f;
                case EnemyTheme.Minion_Third:
                    return 0f;
                case EnemyTheme.Minion_Second:
                    return 0f;
                case EnemyTheme.Minion_First:
                    return 0f;
            }
            return 0f;
        }
    }

    public Vector3 startPosition = Vector3.zero;
    public Vector3 endPosition = Vector3.zero;
    /// <summary>
    /// Recomputed from the entry animation length, minus error, in Start and in GameStarting.
    /// </summary>
    private float totalMoveTime = 1.9f;
    private float hitDuration = 1f;
    /// <summary>
    /// Seconds taken off the entry animation length, so the move ends before the entry clip does.
    /// An entry of 3 s gives a 2 s move.
    /// </summary>
    private float error = 1f;

    bool isHit = false;
    bool isEntered = false;
    bool isDead = false;

    /// <summary>
    /// Counts up while isHit is set; once it passes hitDuration the enemy goes back to idle.
    /// </summary>
    float hitTime = 0;
    WelrinorAudioSource audioSource;

    public float idleTimeScale;
    public float hitTimeScale;
    public float sadTimeScale;
    public float happyTimeScale;

    AnimName.EnemyAnimation enemyAnimation;
    BaseManager.SFXEnemy enemyAudio;
    
    void Awake ()
	{
        // A zero startPosition is treated as unset, and the object keeps its scene position.
        if (startPosition != Vector3.zero)
        {
            transform.localPosition = startPosition;
        }
		audioSource = GetComponent<WelrinorAudioSource> ();
		// The object stays hidden until the entry tween starts and activates it.
		gameObject.SetActive (false);

        if (me == EnemyTheme.Boss)
        {
            enemyAnimation = new AnimName.BossAnimation();
            enemyAudio = WelrinorSingletonSafe<BaseManager>.Instance.sfxBoss;
        }
        else if (me == EnemyTheme.MiniBoss)
        {
            enemyAnimation = new AnimName.MiniBossAnimation();
            enemyAudio = WelrinorSingletonSafe<BaseManager>.Instance.sfxMiniBoss;
        }
        else
        {
            enemyAnimation = new AnimName.MinionAnimation();
            enemyAudio = WelrinorSingletonSafe<BaseManager>.Instance.sfxMinions;
        }
    }

    void Start()
    {
        // Entry animation length minus error; for example, 2.9 s gives a 1.9 s move.
        totalMoveTime = AnimCtrl.GetAnimationDuration(spineAnimation, enemyAnimation.Entry) - error;
    }
	
	void Update ()
	{
		FixingHitAnimation ();
	}

	void FixingHitAnimation()
	{
		if (!isHit)
            return;

		// This only acts while isHit is true.
		if (hitTime < hitDuration)
		{
			hitTime += Time.deltaTime;
		}
		else if (hitTime > hitDuration)
		{
			PlayNormal ();
			isHit = false;
		}
	}

	void DragTheBodyOut()
	{
		// Tweens back to startPosition over DieAnimDelay plus 0.2 s, which is 2.2 s for a
		// MiniBoss.
		LeanTween.moveLocal (gameObject, startPosition, DieAnimDelay + 0.2f );
	}

	protected void OnDestroy ()
	{
        if (spineAnimationState != null)
        {
            // Unhooks the Spine Complete handler and cancels tweens, so nothing calls back into a
            // destroyed enemy.
            spineAnimationState.Complete -= SpineAnimationState_Complete;
        }
		LeanTween.cancel (gameObject);
	}

	void IGameplayAnim.GameStarting ()
	{
		// Puts the enemy back at the start and recomputes the move time in case the entry clip
		// changed.
		gameObject.transform.localPosition = startPosition;
		totalMoveTime = AnimCtrl.GetAnimationDuration(spineAnimation, enemyAnimation.Entry) - error;
		// After 1.5 s the enemy is shown, plays the looping entry animation and sound while
		// moving, then stops the sound and settles into idle on arrival.
		LeanTween.moveLocal(gameObject, endPosition, totalMoveTime).setDelay(1.5f).setOvershoot(0.5f).setEase(LeanTweenType.linear).setOnStart(()=>{
			PlayAnim (enemyAnimation.Entry, true, 1f);
            audioSource.Play(enemyAudio.entry, 1f, true);
			gameObject.SetActive(true);
		}).setOnComplete (()=> {
			audioSource.Stop ();
			isEntered = true;
            PlayNormal();
		});
	}

	void PlayNormal()
	{
		// The enemy can't go idle before its entry has finished, and the call is skipped once the
		// enemy is destroyed.
		if (this != null && isEntered) {
            ((IGameplayAnim)this).Normal ();	
        }
	}

	void SpawnDeathPrefab()
	{
		GameObject prefab = Instantiate (WelrinorSingletonSafe<SpriteLoader>.Instance.effects.DragonDeathEffect);
		prefab.transform.SetParent (transform, false);
	}

	void IGameplayAnim.Throw ()
	{

	}

	void IGameplayAnim.BirdLanded (bool final)
	{
		StartCoroutine (BirdLandedCor (final));
	}

	private IEnumerator BirdLandedCor (bool final)
	{
		// Waits HitAnimDelay seconds first.
		yield return new WaitForSeconds(HitAnimDelay); 
		// A final hit plays the death animation, flags the boss death on the controller and
		// reports EnemyHit. If there is a Die_Ctd animation, it is queued to loop after the death
		// animation.
		if (final)
		{
            PlayAnim(enemyAnimation.Die, false, hitTimeScale);
			WelrinorSingletonScene<GameplayController>.Instance.isBossDeathAnimationStart = true;
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.SpecialAnim(SpecialState.EnemyHit);

            if (!string.IsNullOrEmpty(enemyAnimation.Die_Ctd))
            {
                AddAnim(enemyAnimation.Die_Ctd, true, 1f, 0f);
            }

			audioSource.PlayOneShot(enemyAudio.die, 1f);

            // On double-boss level 0, the MiniBoss is dragged back out after half its die delay,
            // which is 1 s, so the stage clears for the next boss.
            if (me == EnemyTheme.MiniBoss && GlobalData.IsDragonDoubleBossLevel(0))
            {
                yield return new WaitForSeconds(DieAnimDelay / 2f);
                DragTheBodyOut();
            }
        }
		else
		{
            PlayAnim(enemyAnimation.Hit, false, hitTimeScale);
            WelrinorSingletonScene<GameplayAnimReporter>.Instance.SpecialAnim (SpecialState.EnemyHit);
			audioSource.PlayOneShot(enemyAudio.hit, 1f);
		}
		// Set only after any waits above, so the Complete handler sends a non-final hit back to
		// idle but never a death.
		isDead = final;
    }

	void IGameplayAnim.Normal ()
	{
		TrackEntry trackEntry = spineAnimation.state.GetCurrent (0);
		// An idle that is already playing is left running, so it isn't restarted from its first
		// frame.
		if (trackEntry.animation.name == enemyAnimation.Idle) 
		{
			return;
		}
		
		audioSource.Stop ();

        PlayAnim(enemyAnimation.Idle, true, idleTimeScale);
    }

	void IGameplayAnim.Win ()
	{
		
	}

	void IGameplayAnim.WinOver ()
	{
		
	}

	void IGameplayAnim.Lose ()

	{
        // Loses use the Continue animation with the non-looping continue sound.
        PlayAnim(enemyAnimation.Continue, true, happyTimeScale);
        audioSource.Play(enemyAudio.gContinue, 1f, false);
    }

	void IGameplayAnim.Continue ()
	{
        ((IGameplayAnim)this).Normal();
    }

	void IGameplayAnim.GameOver ()
	{
        // Game over plays the happy animation with the win sound looping.
        PlayAnim(enemyAnimation.Happy, true, happyTimeScale);
        audioSource.Play(enemyAudio.win, 1f, true);
    }

	void IGameplayAnim.Aim ()
	{
		PlayAnim (enemyAnimation.Aim, true, happyTimeScale);
	}

	void IGameplayAnim.Special (SpecialState specialState)
	{
		switch (specialState) {
			// A bubble hit plays once; when it completes, SpineAnimationState_Complete returns the
			// enemy to idle.
			case SpecialState.BubbleHit:
                PlayAnim(enemyAnimation.Bubble_Hit, false, 1f);
				break;
			case SpecialState.BubbleMiss:
            // A bubble miss also loops the happy sound until Normal stops it.
            PlayAnim(enemyAnimation.Bubble_Miss, false, 1f);
				audioSource.Play(enemyAudio.happy, 1f, true);
				break;
		}
	}

    void SetAnimationState()
    {
        // Initializes the skeleton and hooks Complete; removing the handler before adding it keeps
        // it from being subscribed twice.
        spineAnimation.Initialize(false);
        spineAnimationState = spineAnimation.AnimationState;
        if (spineAnimationState != null)
        {
            spineAnimationState.Complete -= SpineAnimationState_Complete;
            spineAnimationState.Complete += SpineAnimationState_Complete;
        }
    }

	void PlayAnim(string animName, bool loop = false, float timeScale = 1f)
    {
        // The Spine state is created on the first play.
        if(spineAnimationState == null)
        {
            SetAnimationState();
        }
		if (spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName))
        {
			spineAnimationState.SetAnimation(0, animName, loop);
			// TimeScale belongs to the whole AnimationState, so it affects every track, not just
			// this clip.
			spineAnimationState.TimeScale = timeScale;
		}
        else
        {
            Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
            // An invalid name falls back to a single, non-looping play of Idle at normal speed.
            PlayAnim(enemyAnimation.Idle, false, 1f);
        }
    }

    void AddAnim(string animName, bool loop = false, float timeScale = 1f, float delay = 0)
    {
        if (spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName))
        {
            // Queues the clip on track 0 after the current one; delay counts from the end of the
            // clip before it.
            spineAnimationState.AddAnimation(0, animName, loop, delay);            
            spineAnimationState.TimeScale = timeScale;
        }
        else
        {
            Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
        }
    }

    void SpineAnimationState_Complete(TrackEntry trackEntry)
    {
        // Both bubble reactions return to idle when they finish, and so does a hit that didn't
        // kill; a death animation never does.
        if (trackEntry.animation.name == enemyAnimation.Bubble_Hit || 
            trackEntry.animation.name == enemyAnimation.Bubble_Miss)
        {
            PlayNormal();
        }
        else if (trackEntry.animation.name == enemyAnimation.Hit && !isDead)
        {
            PlayNormal();
        }
    }


    string GetAnimName()
    {
        if (spineAnimation != null)
            return spineAnimation.AnimationName;
        else
            return string.Empty;
    }
}
