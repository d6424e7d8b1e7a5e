/*
 * Shows a Spine-animated reward box tied to a map level's achievement and plays its locked,
 * opening or unlocked animation based on unlock progress. When the level above it has just been
 * unlocked and its reward not yet taken, the opening is passed to
 * ShowAdPopup.SetUnlockingFunction, and the returned action is kept as onUnlock. OpenBox waits a
 * second, raises the box to the UI sorting layer and plays the opening once. When that animation
 * completes, the box switches to the unlocked loop, awards random gems, flags the reward as
 * received and, two seconds later, restores sorting and runs onUnlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Welrinor;

using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;
using System.Linq;


public class MapAchievementBox : MonoBehaviour
{

    public const float OPENING_TIME = 2.5f;
    WelrinorMapAchievement myAchievement;
    int myLevel;

    System.Action onUnlock; 
    
    public SkeletonAnimation  spineAnimator;
    public Material boxMaterial;

    AnimationState  spineAnimationState;
    
    bool hasOpened;
    public void Initialize(int level)
    {
        myLevel = level ;
        myAchievement = WelrinorMapAchievementManager.Instance.GetAchievement(level);
        Refresh();
    }

    void OnEnable(){

        // The Spine state and its Complete handler are set up before Initialize, so Refresh plays
        // animations on an initialized state.
        SetAnimationState();

        Initialize(myLevel);
    }

    void Refresh()
    {
        if (myAchievement == null)
        {
            return;
        }
        // For achievement level 10: a max unlocked level of 10 or less shows locked. A max of 11,
        // with 11 as the new unlocked level and no reward yet, opens the box. Anything else shows
        // unlocked.
        if (UnlockManager.Instance.MaxLevelUnlocked <= myAchievement.Level)
        {              
            PlayAnim(myAchievement.LockedAnim);
        }
        else if (UnlockManager.Instance.MaxLevelUnlocked == myAchievement.Level + 1
            && LevelSelectController.NewUnlockedLevel == myAchievement.Level + 1
            && LevelSelectController.NewLevelRewardRecieved == false)
        { // A NEW LEVEL WAS JUST UNLOCKED, SHOW OPENING ANIM
            if (!gameObject.activeSelf)
            { // When level change is called from map view
                gameObject.SetActive(true);
            }
            if (hasOpened)
            { // After a disable the opening goes on, from its wait again if that was cut off.
                if (spineAnimator.AnimationName != myAchievement.OpeningAnim)
                    StartCoroutine(OpenBox());
                return;
            }
            onUnlock = ShowAdPopup.Instance.SetUnlockingFunction(()=>{
                StartCoroutine(OpenBox());
            });
        }
        else
        {
            PlayAnim(myAchievement.UnlockedAnim);
        }
    }

    void GiveReward()
    {
        // One value is picked at random from the achievement's gem list, and the flag set
        // afterwards stops Refresh from opening the box again.
        var goldGift = WelrinorRandom.pickRandom<int>(myAchievement.RewardGems);
        GiftManager.Instance.AddGems(goldGift, ReasonLabel.AchievementBoxGift, transform.position);
        LevelSelectController.NewLevelRewardRecieved = true;
    }

    void PlayAnim(string animName, bool loop = true)
    {
        // this != null uses Unity's destroyed-object check, so a call after destruction only logs.
        if (this != null && spineAnimator != null && spineAnimator.state != null)
        {
            spineAnimator.state.SetAnimation(0, animName, loop);
        }
        else
        {
            Debug.Log("Spine is null");
        }
    }

    void SetAnimationState(){

        spineAnimator.Initialize(false);

        spineAnimationState = spineAnimator.state;

        // Removing the handler first keeps one Complete handler across repeated enables.
        spineAnimationState.Complete -= SpineAnimationState_Complete;
        spineAnimationState.Complete += SpineAnimationState_Complete;
    }
    void SpineAnimationState_Complete(TrackEntry trackEntry)
    {
        
        // Only the end of the opening animation triggers the reward; completions of other
        // animations are ignored.
        if (trackEntry.Animation.Name == myAchievement.OpeningAnim)
        {
            var spinMesh = spineAnimator.GetComponent<MeshRenderer>();
            PlayAnim(myAchievement.UnlockedAnim);
            GiveReward();
            // Sorting goes back to the default layer and onUnlock runs after a two-second delay.
            // onUnlock is null unless the registration path in Refresh ran.
            WelrinorTween.Instance.Delay(2, ()=>{
                spinMesh.sortingLayerName = "Default";
                spinMesh.sortingOrder = 3;

                if(onUnlock != null){
                    onUnlock();
                }
            });
        }
    }


    IEnumerator OpenBox()
    {
        hasOpened = true;
        var spinMesh = spineAnimator.GetComponent<MeshRenderer>();

         yield return new WaitForSeconds(1);

        // Layer "UI" at order 7 draws the box above the map during the opening, and the Complete
        // handler moves it back.
        spinMesh.sortingLayerName = "UI";   
        spinMesh.sortingOrder = 7;
        PlayAnim(myAchievement.OpeningAnim, false);
    }

    void OnDisable(){
        // Disabling within the 1 second wait cancels the opening; OnEnable's Refresh starts it again.
        StopAllCoroutines();
    }
}
