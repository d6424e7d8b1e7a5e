/*
 * Makes a rescued bird wander: its parent transform walks to random points inside the min/max
 * rectangle, pauses, and walks again. Initialize sets depth from height and, after 1 to 3 seconds,
 * picks Move or Idle. Update counts idle time, and each finished walk waits 1 to 3 seconds before
 * choosing again. Once the game has ended, new Idle or Move requests are dropped, so the cycle
 * stops.
 */
using UnityEngine;
using Spine.Unity;

public class BabyBirdMovementController : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation spineAnimator;
    private RescueBirdStates currentState;
    [SerializeField]
    private float minX;
    [SerializeField]
    private float maxX;
    [SerializeField]
    private float minY;
    [SerializeField]
    private float maxY;
    private float speed = 0.5f;
    private float idleDuration;
    private float tempCounter;
    private int? ltDescr;

    void Start()
    {
        spineAnimator = GetComponent<SkeletonAnimation>();
        idleDuration = Random.Range(2f, 6f);
        
    }

    // Update is called once per frame
    void Update()
    {

        // Idle time only accumulates while the game is not paused; leaving Move is driven by the
        // tween's completion, not by this switch.
        if(!GameplayController.Instance.gamePaused)
        {
            switch (currentState)
            {
                case RescueBirdStates.Idle:

                    tempCounter += Time.deltaTime;

                    if(tempCounter > idleDuration)
                    {
                        ChangeState(RescueBirdStates.Move);
                        idleDuration = Random.Range(2f, 6f);
                        tempCounter = 0;
                    }

                    break;


            }
        }
    }

    public void Initialize()
    {
        Vector3 pos = transform.parent.localPosition;
        // z follows the distance from y = 0, so y = -2 gives z = -2, tying depth to vertical
        // position.
        pos.z = -Mathf.Abs(pos.y);

        transform.parent.localPosition = pos;

        LeanTween.delayedCall(Random.Range(1f, 3f), () =>
        {
            ChangeState(Random.value > 0.5f ? RescueBirdStates.Move : RescueBirdStates.Idle);
        });
    }

    public void StopMovement()
    {
        if(ltDescr.HasValue) LeanTween.pause(ltDescr.Value);
    }

    public void ChangeState(RescueBirdStates newState)
    {
        if (GameplayController.Instance.gameEnded)
        {
            // States other than Idle and Move are still stored after the game ends.
            if (newState == RescueBirdStates.Idle || newState == RescueBirdStates.Move)
            {
                return;
            }
        }

        switch (newState)
        {
            // Idle leaves the current animation running; only the state changes.
            case RescueBirdStates.Idle:
                break;
            case RescueBirdStates.Move:
                PlayAnim(AnimName.BirdAnimation.Walk, true,1f);
                OnMove();
                break;
        }

        currentState = newState;
    }

    private void OnMove()
    {
        Vector3 target = new Vector3(Random.Range(minX,maxX) , Random.Range(minY,maxY), 0);
        target.z = -Mathf.Abs(target.y);
        // Yaw is 0 when the target lies to the right of the parent and -180 otherwise, so the bird
        // faces the way it walks.
        transform.parent.localEulerAngles = new Vector3(0f, target.x > transform.parent.position.x ? 0 : -180, 0f);

        float distance = (target - transform.parent.position).magnitude;

        // Speed is 0.5 units per second, so a distance of 3 takes 6 seconds; the stored id lets
        // StopMovement pause this tween.
        ltDescr = LeanTween.move(transform.parent.gameObject, target, distance / speed).setOnComplete(()=> {

            LeanTween.delayedCall(Random.Range(1f, 3f), () =>
            {
                ChangeState(Random.value > 0.5f ? RescueBirdStates.Move : RescueBirdStates.Idle);
            });

        }).id;
    }

    private void PlayAnim(string animName,bool loop, float timeScale)
	{
        // Does nothing when there is no skeleton or it lacks the named animation.
        if (spineAnimator != null && AnimCtrl.IsValidAnimation(spineAnimator, animName))
        {
            spineAnimator.AnimationName = animName;
            spineAnimator.loop = loop;
            spineAnimator.timeScale = timeScale;
        }
	}




}
