/*
 * Runs one rescued bird from its cage release, through a flight, to landing, and then, for landing
 * birds, an idle and walk loop until the game ends. InitializeForLevel attaches the bird's visual
 * child and picks one of three behaviours: attacking, fly-away or landing. Start then enters
 * Release, which moves to Flying half a second later. Every state change goes through ChangeState.
 * The Spine completion callback for "Transition" or "Happy rescued" chooses what follows. Game
 * events arrive through IGameplayAnim; while the bird has not yet landed they are parked in
 * nextState and applied when the landing transition finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class BabyBirdController : MonoBehaviour, IGameplayAnim {
    
    public const float WIN_FLY_DELAY = 3f;
    
    [SerializeField]
    GameObject hitText;
    [SerializeField]
    private FaceDirection flipStyle;
    [SerializeField]
    BabyBirdType babybirdType;
    [SerializeField]
    private SpeechBubble speechBubblePrefab;
    /// <summary>
    /// Rectangles whose world corners bound the random landing point of a landing bird.
    /// </summary>
    public Image[] landingAreas;
    /// <summary>
    /// One of these is picked at random as the flight target of a fly-away bird.
    /// </summary>
    public Transform[] flyAwayBirdScreenOutPoint;


    public WelrinorAudioSource audioSource;


    #region VAR

    [SerializeField]
    Spine.Unity.SkeletonAnimation spineAnimation;
    Spine.AnimationState spineAnimationState;
    [SerializeField]
    private Vector2 bottom_left, top_right;
    /// <summary>
    /// Inset from both x edges when OnWalk picks a target, and then added to the target's x.
    /// </summary>
    private float minimumWalkDistance;
    private Vector3 newLocation;
    /// <summary>
    /// idleDuration is set by OnIdle to 2 to 6 seconds, and idleCounter accumulates frame time
    /// against it in Update.
    /// </summary>
    private float idleDuration;
    private float idleCounter;

    #endregion

    #region Attacking Bird

    [Header("Attacking Bird Fly Var")]
    [SerializeField]
    AnimationCurve flyCurve;
    [SerializeField]
    Vector3 manipulateVec;
    /// <summary>
    /// Local offset given to the visual child of attacking birds only.
    /// </summary>
    Vector3 attackingBirdPositionShift = new Vector3(-0.116f, -0.33f, 0f);

    #endregion

    /// <summary>
    /// Read from the scene's LevelCharacterManager on every access; attacking birds use entries 0,
    /// 1 and 2.
    /// </summary>
    public Transform[] dragonPath { get { return Welrinor.WelrinorSingletonScene<LevelCharacterManager>.Instance.dragonPath; } }

    #region STATE

    [SerializeField]
    RescuedBirdState currentState = RescuedBirdState.InCage;
    /// <summary>
    /// Deferred state applied when the "Transition" animation completes, then reset to None.
    /// </summary>
    RescuedBirdState nextState = RescuedBirdState.Release;
    /// <summary>
    /// State before the last ChangeState; finishing "Happy rescued" returns to it.
    /// </summary>
    RescuedBirdState prevState = RescuedBirdState.InCage;

    [SerializeField]
    private float moveSpeed = 0.1f;

    enum RescuedBirdState {
        None = 0,
        InCage = 1,
        Release = 2,
        Flying = 3,
        Landed = 4,
        Attack = 5,
        Idle = 6,
        Walk = 7,
        Happy = 8,
        Continue = 9,
        GameEnd = 10
    }

    #endregion 

    #region INIT

    int birdIndex;
    bool isFinalBirdLanded;

    /// <summary>
    /// Sets the skeleton, facing and behaviour type that Start and the flight code read, so it
    /// belongs before Start. birdIndex chooses flying sound birdIndex-1, so it is expected to start
    /// at 1.
    /// </summary>
    public void InitializeForLevel(BabyBirdItem child, int birdIndex) {
        this.birdIndex = birdIndex;
        // With worldPositionStays false, the child keeps its local position, rotation and scale
        // under this bird.
        child.transform.SetParent(transform, false);
        this.spineAnimation = child.GetComponent<Spine.Unity.SkeletonAnimation>();
        this.flipStyle = child.faceFlyDirection;

        // override
        if (GlobalData.IsDragonLevel(0))
            this.babybirdType = BabyBirdType.Attacking_Bird;
        else if (child.flyAwayBird)
            this.babybirdType = BabyBirdType.Fly_Away_Bird;
        else
            this.babybirdType = BabyBirdType.Landing_Bird;

        if (this.audioSource == null)
            this.audioSource = GetComponent<WelrinorAudioSource>();

        this.audioSource.Check();

        if (this.babybirdType == BabyBirdType.Attacking_Bird) {
            child.transform.localPosition = attackingBirdPositionShift;
        }

        
        child.gameObject.SetActive(true);
    }

    /// <summary>
    /// Subscribes to Spine completion before the first state plays any animation.
    /// </summary>
    void Start() {
        SetAnimationState();

        ChangeState(RescuedBirdState.Release);
    }

    /// <summary>
    /// Wandering stops once the final bird has landed. Walk moves in local space at one third of a
    /// unit per second, so a 1-unit walk takes about 3 seconds. MoveTowards returns the target
    /// exactly on arrival, so the equality test fires. Idle counts time until the random idle
    /// duration passes, then switches back to Walk.
    /// </summary>
    void Update() {
        if(!isFinalBirdLanded)
        if (currentState == RescuedBirdState.Walk) {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, newLocation, Time.deltaTime/3f);
            if (transform.localPosition == newLocation) {
                ChangeState(RescuedBirdState.Idle);
            }
        }else if (currentState == RescuedBirdState.Idle) {
            idleCounter += Time.deltaTime;
            if (idleCounter > idleDuration) {
                ChangeState(RescuedBirdState.Walk);
                idleCounter = 0f;
            }
        }
    }

    /// <summary>
    /// Stopping coroutines also cancels pending DelayCall callbacks and any rotation in progress.
    /// </summary>
    void OnDisable() {
        spineAnimationState.Complete -= SpineAnimationState_Complete;
        StopAllCoroutines();
    }

    /// <summary>
    /// Records the outgoing state before running the entry handler of the new one.
    /// </summary>
    void ChangeState(RescuedBirdState newState) {
        this.prevState = currentState;
        this.currentState = newState;

        switch (newState) {
            case RescuedBirdState.Release:
                OnReleaseFromCage();
                break;
            case RescuedBirdState.Flying:
                OnFlying();
                break;
            case RescuedBirdState.Landed:
                OnLanded();
                break;
            case RescuedBirdState.Idle:
                if (newState == RescuedBirdState.Continue || newState == RescuedBirdState.GameEnd)  
                    break;
                OnIdle();
                break;
            case RescuedBirdState.Walk:
                if (newState == RescuedBirdState.Continue || newState == RescuedBirdState.GameEnd)  
                    break;
                OnWalk();
                break;
            case RescuedBirdState.Attack:
                OnAttack();
                break;
            case RescuedBirdState.Happy:
                // If Happy is entered while already Happy, prevState falls back to Idle so that
                // finishing the animation does not re-enter Happy.
                prevState = prevState == newState ? RescuedBirdState.Idle : prevState;
                OnHappy();
                break;
            case RescuedBirdState.Continue:
                OnContinue();
                break;
            case RescuedBirdState.GameEnd:
                // The scene's GameplayController decides whether the win or the game-over
                // animation plays.
                OnGameEnd(Welrinor.WelrinorSingletonScene<GameplayController>.Instance.levelCleared);
                break;
        }
       
    }

    /// <summary>
    /// Only landing birds register with GameplayAnimReporter, so only they receive the
    /// IGameplayAnim calls below.
    /// </summary>
    void OnReleaseFromCage() {
        if (babybirdType == BabyBirdType.Landing_Bird)
            Welrinor.WelrinorSingletonScene<GameplayAnimReporter>.Instance.Add(this);
        audioSource.Play(BaseManager.Instance.sfxRescueBirds.release, audioSource.volume);
        DelayCall(0.5f, () => ChangeState(RescuedBirdState.Flying));
    }

    void OnFlying() {
        PlayAnim(babybirdType == BabyBirdType.Attacking_Bird ? AnimName.AttackingBirdAnimation.Flying : AnimName.BirdAnimation.Flying,loop : true);
        // Attacking birds use the last flying clip; the others use the clip at birdIndex-1.
        int randomSound = (babybirdType == BabyBirdType.Attacking_Bird) ? BaseManager.Instance.sfxRescueBirds.flying.Length - 1 : birdIndex-1;
        if(BaseManager.Instance.sfxRescueBirds.flying.Length > 0)
             audioSource.Play(BaseManager.Instance.sfxRescueBirds.flying[randomSound],audioSource.volume,true);

        Vector2 stillTarget = GetTarget();
        Vector2 randomTarget = Vector2.zero;
        
        // randomTarget bends the Bezier path. A landing bird bows left, up or not at all, by 1 to
        // 3 units. A fly-away bird bows downward and away from its target side: with the target to
        // its right, the offset is (-1,-1) times 1 to 5.
        if (babybirdType == BabyBirdType.Landing_Bird) {
            randomTarget = WelrinorRandom.pickRandom(Vector2.left, Vector2.up, Vector2.zero) * UnityEngine.Random.Range(1f, 3f);
        } else if (babybirdType == BabyBirdType.Fly_Away_Bird) {
            randomTarget = (Vector2.down + (stillTarget.x > this.transform.position.x ? Vector2.left : Vector2.right)) *  UnityEngine.Random.Range(1f, 5f);
        } else if (babybirdType == BabyBirdType.Attacking_Bird) {
            randomTarget = WelrinorRandom.pickRandom(Vector2.left, Vector2.zero) * UnityEngine.Random.Range(2f, 4f);
        }

        // Landing and fly-away birds make one eased flight and enter Landed on arrival.
        if (babybirdType != BabyBirdType.Attacking_Bird) {
            // normal landing bird
            var flydur = FlyMe(stillTarget, FlyDuration, 0f, randomTarget, LeanTweenType.easeInBack, null, () => ChangeState(RescuedBirdState.Landed));
        }
        else {

            // The attacking bird first flies to dragonPath[0]. It then turns 180 degrees over 0.45
            // s and tweens through its position, dragonPath[1] and the shifted dragonPath[2].
            // Reaching point index 2 enters Landed, and the object is destroyed 0.55 s after the
            // tween ends.
            FlyMe(GetTarget(), FlyDuration, 0f, manipulateVec, LeanTweenType.animationCurve, curve: flyCurve, onComplete: () => {
                DelayCall(FlyDuration * 0.35f, () => { });
                StartCoroutine(Rotate(0.45f));

                // Needs a _TweenPosition component on the same object.
                var _tweenPos = GetComponent<_TweenPosition>();
                _tweenPos.enabled = true;
                _tweenPos.Tween(new List<Vector3> { transform.position ,(Vector3)GetSecondTarget(),(Vector3)GetThirdTarget()}, false, FlyDuration, (i) => { if(i == 2) ChangeState(RescuedBirdState.Landed); }, () => Destroy(gameObject, 0.55f));
            });
            
        }

        // Fly-away birds never land in view, so they report to the reporter as soon as their
        // flight starts.
        if (babybirdType == BabyBirdType.Fly_Away_Bird) {
            Welrinor.WelrinorSingletonScene<GameplayAnimReporter>.Instance.BirdLanded();
        }
    }

    

    /// <summary>
    /// A landing bird copies y into z, as OnWalk does for its targets, and plays "Transition"; the
    /// completion of that animation picks the next state. A fly-away bird is destroyed 1 s after
    /// reaching its off-screen point.
    /// </summary>
    void OnLanded() {
        if (babybirdType == BabyBirdType.Landing_Bird) {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y);
            audioSource.Play(BaseManager.Instance.sfxRescueBirds.landed, 1f, false);
            Welrinor.WelrinorSingletonScene<GameplayAnimReporter>.Instance.BirdLanded();
            PlayAnim("Transition");
        } else if (babybirdType == BabyBirdType.Fly_Away_Bird) {
            Destroy(gameObject, 1f);
        } else if (babybirdType == BabyBirdType.Attacking_Bird) {
            StartCoroutine(OnAttackingBirdLanded());
            Welrinor.WelrinorSingletonScene<GameplayAnimReporter>.Instance.BirdLanded();
        }
    }

    void OnAttack() {
    }

    /// <summary>
    /// Picks one idle animation at random and an idle length of 2 to 6 s, which Update counts down.
    /// </summary>
    void OnIdle() {
        string randomIdleAnim = Welrinor.WelrinorRandom.pickRandom(AnimName.BirdAnimation.Idle);
        PlayAnim(randomIdleAnim, true);
        this.idleDuration = UnityEngine.Random.Range(2f, 6f);
    }

    /// <summary>
    /// x is drawn from [bottom_left.x + m, top_right.x - m] and then shifted by m. For example, m =
    /// 0.5 with edges -2 and 2 gives [-1.5, 1.5], then [-1, 2]. y is drawn across the full height,
    /// and z copies y.
    /// </summary>
    void OnWalk() {        
        newLocation = new Vector3(UnityEngine.Random.Range(bottom_left.x + minimumWalkDistance, top_right.x - minimumWalkDistance), UnityEngine.Random.Range(bottom_left.y, top_right.y), 0);
        newLocation.x += minimumWalkDistance;
        newLocation.z = newLocation.y;
        FlipForTarget(new Vector2(newLocation.x, newLocation.y));
        PlayAnim(AnimName.BirdAnimation.Walk, true);
    }

    void OnHappy() {
        PlayAnim("Happy rescued", false);
    }

    void OnContinue() {
        PlayAnim("Continue", true);
    }

    /// <summary>
    /// Queues the result animation after the current one on track 0, looping, with a random delay
    /// of 1 to 2 s.
    /// </summary>
    void OnGameEnd(bool win) {
        AddAnim(win ? "Win" : "GameOver", true,1f, UnityEngine.Random.Range(1f, 2f));
    }

    /// <summary>
    /// Shows the hit text at dragonPath[1] with the attack sound, then closes it after 0.75 s.
    /// </summary>
    IEnumerator OnAttackingBirdLanded() {
        hitText.transform.position = (Vector3)GetSecondTarget();
        hitText.gameObject.SetActive(true);
        audioSource.Play(BaseManager.Instance.sfxRescueBirds.attack, audioSource.volume);
        yield return new WaitForSeconds(0.75f);
        hitText.GetComponent<TweenMeNonUI>().CloseDisable();
        yield return null;
    }

    /// <summary>
    /// Lerps z by angle over duration. Lerp clamps t/duration at 1, so the last frame lands exactly
    /// on start + angle, for example 0 to -180 over 0.45 s.
    /// </summary>
    IEnumerator Rotate(float duration, float angle = -180f)
    {
        float startRotation = transform.eulerAngles.z;
        float endRotation = startRotation + angle;
        float t = 0.0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            float zRotation = Mathf.Lerp(startRotation, endRotation, t / duration);
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, zRotation);
            yield return null;
        }
    }

    #endregion

    #region COMMON

    /// <summary>
    /// A left-facing bird is turned 180 degrees about Y when the target lies to its right, and a
    /// right-facing bird when the target lies to its left; any other style leaves the facing
    /// unchanged.
    /// </summary>
    void FlipForTarget(Vector2 targetPosition) {
        if (flipStyle == FaceDirection.LEFT) {
            Flip(targetPosition.x > transform.position.x ? 180f : 0f);
        } else if( flipStyle == FaceDirection.RIGHT) {
            Flip(targetPosition.x < transform.localPosition.x ? 180f : 0f);
        }
    }

    /// <summary>
    /// A zero-duration LeanTween rotation applies the Y angle immediately.
    /// </summary>
    void Flip(float finalY) {
        LeanTween.rotateY(gameObject, finalY, 0f);
    }

    /// <summary>
    /// GetWorldCorners fills the corners as bottom-left, top-left, top-right and bottom-right. The
    /// x range pos[0] to pos[2] and the y range pos[0] to pos[1] therefore span the chosen
    /// rectangle.
    /// </summary>
    Vector2 GetTarget() {
        if (babybirdType == BabyBirdType.Attacking_Bird)
            return dragonPath[0].position;
        if (babybirdType == BabyBirdType.Fly_Away_Bird) {
            return WelrinorRandom.pickRandom(flyAwayBirdScreenOutPoint).position;
        }

        Vector3[] pos = new Vector3[4];
        WelrinorRandom.pickRandom(landingAreas).GetComponent<RectTransform>().GetWorldCorners(pos);

        if (TEST_LANDING) {
            Debug.LogError("-- TEST LANDING bird at corner");
            return WelrinorRandom.pickRandom( pos);
        }
        float x = UnityEngine.Random.Range(pos[0].x, pos[2].x);
        float y = UnityEngine.Random.Range(pos[0].y, pos[1].y);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Only attacking birds have a second point; other types log an error and fall back to a fresh
    /// GetTarget.
    /// </summary>
    Vector2 GetSecondTarget() {
        if (babybirdType == BabyBirdType.Attacking_Bird)
            return dragonPath[1].position;
        WelrinorLog.Error("2nd target does not exist");
        return GetTarget();
    }

    /// <summary>
    /// The attacking bird's exit point is dragonPath[2] offset by (0.5, 0.5).
    /// </summary>
    Vector2 GetThirdTarget() {
        if (babybirdType == BabyBirdType.Attacking_Bird)
            return dragonPath[2].position + new Vector3(0.5f,0.5f,0f);
        WelrinorLog.Error("2nd target does not exist");
        return GetTarget();
    }


    /// <summary>
    /// Faces the destination, then moves along a four-point Bezier from the current position to the
    /// destination. The two middle points shape the curve, so a zero manipulate offset gives a
    /// straight path. Returns delay plus flight time.
    /// </summary>
    float FlyMe(Vector2 destination, float flyTime, float delay, Vector2 manipulate, LeanTweenType leanTweenType = LeanTweenType.linear, AnimationCurve curve = null, Action onComplete = null) {
        FlipForTarget(destination);
        LTBezierPath lTBezierPath = new LTBezierPath(new Vector3[] { transform.position, destination, destination + manipulate, destination });
        var ltdescr = LeanTween.move(gameObject, lTBezierPath, flyTime).setDelay(delay).setOvershoot(0.3f).setOnComplete(onComplete);
        // The custom curve is used only when both the animationCurve type and a non-null curve are
        // given; otherwise the type itself is the ease.
        if (leanTweenType == LeanTweenType.animationCurve && curve != null) {
            ltdescr.setEase(curve);
        } else
            ltdescr.setEase(leanTweenType);
        
        return delay + flyTime;
    }
    
    /// <summary>
    /// Recomputed on every read. A landing bird gets 2 to 4.5 s rounded to two decimals (3.4567
    /// becomes 3.46), a fly-away bird 2 s, and an attacking bird 1.8 to 2.2 s. The attacking bird's
    /// two flight legs each draw their own value.
    /// </summary>
    float FlyDuration {
        get {
            return (babybirdType == BabyBirdType.Landing_Bird) ? (float)Math.Round(UnityEngine.Random.Range(2f, 4.5f), 2) : babybirdType == BabyBirdType.Fly_Away_Bird ? 2f : babybirdType == BabyBirdType.Attacking_Bird ? (float)Math.Round(UnityEngine.Random.Range(1.8f, 2.2f),2) :0f;
        }
    }

    #endregion 

    #region IGameAnim

    void IGameplayAnim.GameStarting() {
    }

    // Call when bubble is thrown
    void IGameplayAnim.Throw() {
        
    }

    /// <summary>
    /// When true, Update stops wandering, and the end of "Transition" goes to GameEnd instead of
    /// Idle or Walk.
    /// </summary>
    void IGameplayAnim.BirdLanded(bool final) {
        this.isFinalBirdLanded = final;
    }

    // Call when game over
    void IGameplayAnim.GameOver() {
        // Before landing, GameEnd is parked in nextState; after landing it applies at once.
        if ((int)currentState < (int)RescuedBirdState.Landed) {
            nextState = RescuedBirdState.GameEnd;
        } else {
            ChangeState(RescuedBirdState.GameEnd);
        }
        
    }
    // Call after user pressed ok
    void IGameplayAnim.Continue() {
        ((IGameplayAnim)this).Normal();
    }
    // Triple Kill
    void IGameplayAnim.WinOver() {
    }
    // Call after continue animation has finished
    void IGameplayAnim.Normal() {
        // Only birds past Landed resume, choosing Idle or Walk by a random bool weighted 60.
        if ((int)currentState > (int)RescuedBirdState.Landed) {
            ChangeState(WelrinorRandom.getRandomWeightageBool(60) ? RescuedBirdState.Idle : RescuedBirdState.Walk);
        }
    }
    // Call the when game has the bubble to pop
    void IGameplayAnim.Lose() {
        // Same deferral rule as GameOver, but toward Continue.
        if ((int)currentState < (int)RescuedBirdState.Landed) {
            nextState = RescuedBirdState.Continue;
        } else {
            ChangeState(RescuedBirdState.Continue);
        }
    }
    // call when bubbles are lined & popped
    void IGameplayAnim.Win() {
        if ((int)currentState < (int)RescuedBirdState.Landed) {
            nextState = RescuedBirdState.GameEnd;
        } else {
            ChangeState(RescuedBirdState.GameEnd);
        }
    }

    // Call when user aims the cannon
    void IGameplayAnim.Aim() {
    }

    // Call when special action happens in the game
    void IGameplayAnim.Special(SpecialState specialState) {
        // Only an idle or walking bird turns Happy, and it returns to that state when the
        // animation ends.
        if (specialState == SpecialState.Fast) {
            if (currentState == RescuedBirdState.Idle || currentState == RescuedBirdState.Walk)
                ChangeState(RescuedBirdState.Happy);
        }
    }

    #endregion 


    #region SPINE


    /// <summary>
    /// Removing the handler before adding it keeps repeated calls from subscribing twice. If the
    /// state is still null, PlayAnim retries on its next call.
    /// </summary>
    void SetAnimationState() {
        spineAnimationState = spineAnimation.AnimationState;

        if (spineAnimationState == null) {
            return;
        }


        spineAnimationState.Complete -= SpineAnimationState_Complete;
        spineAnimationState.Complete += SpineAnimationState_Complete;
    }

    /// <summary>
    /// Completion events for any other animation are ignored.
    /// </summary>
    string lastPlayedAnimation = String.Empty;

    /// <summary>
    /// Replaces whatever plays on track 0; the time scale applies to the whole animation state.
    /// </summary>
    void PlayAnim(string animName, bool loop = false, float timeScale = 1) {

        if (spineAnimationState == null) {
            SetAnimationState();
        }

        if (spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName)) {
            lastPlayedAnimation = animName;
            spineAnimationState.SetAnimation(0, animName, loop);
            spineAnimationState.TimeScale = timeScale;
        } else {
            Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
        }
    }

    /// <summary>
    /// Queues after the current animation without updating lastPlayedAnimation, so the completion
    /// handler ignores it.
    /// </summary>
    void AddAnim(string animName, bool loop = false, float timeScale = 1f, float delay = 0f) {
        if (spineAnimationState != null && AnimCtrl.IsValidAnimation(spineAnimation, animName)) {
            spineAnimationState.AddAnimation(0, animName, loop, delay);
            spineAnimationState.TimeScale = timeScale;
        } else {
            Debug.LogError(string.Format("Either Animation name {0} is not valid or spineAnimationState is null", animName));
        }
    }

    /// <summary>
    /// On "Transition", currentState is Landed (4). A parked Continue (9) or GameEnd (10) passes
    /// the &gt;= test and is applied. None (0) fails it, leading to Idle or Walk, or to GameEnd
    /// after the final bird has landed.
    /// </summary>
    void SpineAnimationState_Complete(Spine.TrackEntry trackEntry) {
        if (trackEntry.animation.name != lastPlayedAnimation)
            return;

        if (trackEntry.animation.name == "Transition") {
            if ((int)nextState >= (int)currentState) {
                ChangeState(nextState);
            } else if (!isFinalBirdLanded) {
                ChangeState(WelrinorRandom.getRandomWeightageBool(60) ? RescuedBirdState.Idle : RescuedBirdState.Walk);
            } else {
                ChangeState(RescuedBirdState.GameEnd);
            }

            nextState = RescuedBirdState.None;
        } else if (trackEntry.animation.name == "Happy rescued") {
            ChangeState(prevState);
        }
    }

    #endregion

    #region DELAY 

    /// <summary>
    /// Runs as a coroutine on this component, so OnDisable cancels it.
    /// </summary>
    void DelayCall(float delay, Action callback) {
        StartCoroutine(_DelayCall(delay, callback));
    }

    IEnumerator _DelayCall(float delay, Action callback) {
        yield return new WaitForSeconds(delay);
        callback();
    }

    #endregion

    /// <summary>
    /// When true, landing birds aim at a random corner of a landing area and log an error.
    /// </summary>
    static bool TEST_LANDING = false;
}
