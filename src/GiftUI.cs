/*
 * Animates gifts flying to their counters and credits each one when it lands. A gift enters
 * pendingRewards before its mover spawns and leaves it when the mover arrives. Save persists
 * whatever is still pending, Awake reads it back, and AwardPendingGifts replays it. The mover's
 * arrival callback calls GiftManager.AwardGiftImmediately and then Awarded, which schedules the
 * top bar or boost panel to close, hides the layover and may request an ad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using UnityEngine;

public class GiftUI : WelrinorSingletonScene<GiftUI>
{

    /// <summary>
    /// Prefabs, one per gift type. GiveGift instantiates a fresh copy for every gift, so each mover
    /// prefab needs MoveMe and WelrinorAudioSource components.
    /// </summary>
    public GameObject gemMover;
    public GameObject lifeMover;
    public GameObject bombMover;
    public GameObject colorfulMover;
    public GameObject arrowMover;
    public GameObject fireballMover;
    public GameObject snakeMover;

    public Transform gemDestination;
    public Transform lifeDestination;
    public Transform bombDestination;
    public Transform colorfulDestination;
    public Transform arrowDestination;
    public Transform fireballDestination;
    public Transform snakeDestination;

    public TweenMe giftBoostUI;
    public GameObject layover;
    public TopBar giftTopBar;

    /// <summary>
    /// Seconds each mover takes to reach its destination.
    /// </summary>
    public const float TRAVEL_TIME = 0.734f;

    /// <summary>
    /// Gifts whose mover has been spawned but has not yet arrived. This is the state that survives
    /// a restart through Save and ReadPendingGifts.
    /// </summary>
    private List<GiftManager.GiftReward> pendingRewards = new List<GiftManager.GiftReward>();

    /// <summary>
    /// World-space horizontal spacing between gifts given in one batch.
    /// </summary>
    private const float GIFT_X_DELTA = 1.25f;

    private const string PP_KEY_PENDING_GIFTS = "GiftUI.PendingGifts";

    private void Awake()
    {
        base.Awake();

        // The layover starts hidden; GiveGift shows it and Awarded hides it.
        layover.SetActive(false);

        ReadPendingGifts();
    }

    /// <summary>
    /// A single flag, not a counter. Each GiveGift sets it, and the first arrival clears it even if
    /// other movers are still in flight.
    /// </summary>
    private bool isAwardingGift;

    public bool IsNotAwardingGift()
    {
        return !isAwardingGift;
    }

    /// <summary>
    /// Replays gifts left over from a previous session and returns whether there were any. The list
    /// is copied and cleared first because GiveGift adds each gift back into pendingRewards;
    /// iterating the live list while it grows would fail.
    /// </summary>
    public bool AwardPendingGifts()
    {
        if (pendingRewards != null && pendingRewards.Count > 0)
        {
            WelrinorLog.Warn("User have pending gifts: " + pendingRewards.ToWelrinorString());

            var cpy = new List<GiftManager.GiftReward>(pendingRewards);
            pendingRewards.Clear();
            GiveGifts(cpy);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Spreads the gifts alternately right and left of this transform. The offsets for i = 0..4 are
    /// 0, -1, +1, -2 and +2, times 1.25 units, giving 0, -1.25, +1.25, -2.5 and +2.5.
    /// </summary>
    public void GiveGifts(List<GiftManager.GiftReward> myGiftsList)
    {
        var first = true;
        for (int i = 0; i < myGiftsList.Count; i++)
        {
            var delta = (i + 1) / 2;
            if (i % 2 != 0)
            {
                delta = -delta;
            }
            var gift = myGiftsList[i];
            Vector3? initialPos = transform.position + delta * GIFT_X_DELTA * Vector3.right;

            // Only the first gift in a batch keeps its sound, so a batch plays one sound instead
            // of several at once.
            GiveGift(gift, initialPos, null, false, first);
            first = false;
        }
    }

    private const string FIRST_GIFT_GIVEN_KEY = "GiftUI.FIRST_GIFT_GIVEN_KEY";

    /// <summary>
    /// A separate flag is stored per reason label. It is true until a GEMS gift with that reason
    /// has been given once.
    /// </summary>
    public static bool IsFirstGift(ReasonLabel reasonLabel)
    {
        return !WelrinorPlayerPrefs.GetBool(FIRST_GIFT_GIVEN_KEY + reasonLabel, false);
    }

    public void GiveGift(GiftManager.GiftReward mygift, Vector3? initialPos = null, Action onAwarded = null, bool unscaledTime = false, bool giftSound = true)
    {
        WelrinorLog.Info("Awarding: " + mygift);

        isAwardingGift = true;

        AddGiftToPending(mygift);

        // Only gem gifts mark the reason as having had its first gift.
        if (IsFirstGift(mygift.reason) && mygift.type == GiftManager.GiftType.GEMS)
        {
            WelrinorPlayerPrefs.SetBool(FIRST_GIFT_GIVEN_KEY + mygift.reason, true);
        }

        GameObject go = null;
        Transform destination = null;
        var isGiftTop = false;
        var isGiftBoost = false;

        switch (mygift.type)
        {
            case GiftManager.GiftType.GEMS:
                go = gemMover;
                destination = gemDestination;
                isGiftTop = true;
                break;

            case GiftManager.GiftType.LIFE:
                go = lifeMover;
                destination = lifeDestination;
                isGiftTop = true;
                break;

            case GiftManager.GiftType.BOMB:
                go = bombMover;
                destination = bombDestination;
                isGiftBoost = true;
                break;

            case GiftManager.GiftType.COLORFUL:
                go = colorfulMover;
                destination = colorfulDestination;
                isGiftBoost = true;
                break;

            case GiftManager.GiftType.ARROW:
                go = arrowMover;
                destination = arrowDestination;
                isGiftBoost = true;
                break;

            case GiftManager.GiftType.FIREBALL:
                go = fireballMover;
                destination = fireballDestination;
                isGiftBoost = true;
                break;

            case GiftManager.GiftType.SNAKE:
                go = snakeMover;
                destination = snakeDestination;
                isGiftBoost = true;
                break;

            default:
                WelrinorLog.Error("Invalid gift: " + mygift);
                return;
        }

        // When giftSound is false, the spawned copy's audio source is also disabled, because
        // Instantiate copies this enabled state from the prefab.
        go.GetComponent<WelrinorAudioSource>().enabled = giftSound;
        if (isGiftTop) { giftTopBar.ShowGift(); }
        if (isGiftBoost) { giftBoostUI.Show(); }

        // Runs when the mover lands. Crediting, removal from pending, closing the UI and the
        // caller's callback all happen here, in that order.
        Action onGiftArrived = () =>
        {
            // Unity's null check skips the whole award if this GiftUI was destroyed before
            // arrival; the gift then stays in pendingRewards.
            if (this != null)
            {
                WelrinorSingleton<GiftManager>.Instance.AwardGiftImmediately(mygift);
                RemoveGiftFromPending(mygift);
                Awarded(isGiftTop, isGiftBoost, mygift.reason, unscaledTime);

                if (onAwarded != null) { onAwarded.Invoke(); }
            }
        };

        var spawned = Instantiate<GameObject>(go);
        var mover = spawned.GetComponent<MoveMe>();
        mover.destination = destination;
        // Parenting keeps local coordinates, and then initialPos, when given, overrides the world
        // position.
        mover.transform.SetParent(transform, false);
        mover.travelTime = TRAVEL_TIME;
        if (initialPos != null)
        {
            spawned.transform.position = initialPos.Value;
        }

        mover.Show(mygift.quantity, onGiftArrived, unscaledTime);
        layover.SetActive(true);
    }

    /// <summary>
    /// Schedules the top bar reset and boost panel close after 1.5 seconds. The delay runs in real
    /// time when unscaledTime is true.
    /// </summary>
    private void Awarded(bool closeTopGiftUI, bool closeBoostUI, ReasonLabel reason, bool unscaledTime = true)
    {
        if (closeTopGiftUI)
        {
            LeanTween.delayedCall(giftTopBar.gameObject, 1.5f, () => { giftTopBar.Reset(); }).setUseEstimatedTime(unscaledTime);
        }

        if (closeBoostUI)
        {
            LeanTween.delayedCall(giftBoostUI.gameObject, 1.5f, () => { giftBoostUI.CloseDisable(); }).setUseEstimatedTime(unscaledTime);
        }

        layover.SetActive(false);

        // Only spin-wheel, quest and local gifts request an ad, each after a 1-second delay.
        float delay = 1.0f;

        if (reason == ReasonLabel.SpinWheelGift)
        {
            WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.SPIN_WHEEL, delay);
        }
        else if (reason == ReasonLabel.QuestGift)
        {
            WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.QUEST_COMPLETE, delay);
        }
        else if (reason == ReasonLabel.LocalGift)
        {
            WelrinorSingleton<AdvLocationManager>.Instance.ShowAd(AdLocation.LOCAL_GIFT, delay);
        }

        isAwardingGift = false;
    }

    private void AddGiftToPending(GiftManager.GiftReward mygift)
    {
        pendingRewards.Add(mygift);
    }

    /// <summary>
    /// Logs an error and leaves the list unchanged when no pending entry has the same Id.
    /// </summary>
    private void RemoveGiftFromPending(GiftManager.GiftReward myGift)
    {
        if (pendingRewards.Any(x => x.Id == myGift.Id))
        {
            pendingRewards.Remove(myGift);
        }
        else
        {
            WelrinorLog.Error("RemoveGiftFromPending gift does not exist: " + myGift + " [in] " + pendingRewards.ToWelrinorString());
        }
    }

    /// <summary>
    /// Writes the still-pending gifts under PP_KEY_PENDING_GIFTS so that a session that ends
    /// mid-animation does not lose them.
    /// </summary>
    protected override void Save()
    {
        base.Save();
        WelrinorLog.Info("GiftUI: Saving pending gifts: " + pendingRewards.ToWelrinorString());
        ObscuredPrefs.SetString(PP_KEY_PENDING_GIFTS, WelrinorJsonConvert.Serialize(pendingRewards));
    }

    /// <summary>
    /// When nothing is stored, the empty list from the field initializer is kept. A stored value
    /// that deserializes to null is replaced by an empty list after logging.
    /// </summary>
    private void ReadPendingGifts()
    {
        var pendingRewardsStr = ObscuredPrefs.GetString(PP_KEY_PENDING_GIFTS);
        if (!string.IsNullOrEmpty(pendingRewardsStr))
        {
            pendingRewards = WelrinorJsonConvert.Deserialize<List<GiftManager.GiftReward>>(pendingRewardsStr);
            if (pendingRewards == null)
            {
                WelrinorLog.Error("User Setting is null");
                pendingRewards = new List<GiftManager.GiftReward>();
            }
        }
    }

    public void ShowTopBar()
    {
        giftTopBar.ShowGift();
    }

    public void HideTopBar()
    {
        giftTopBar.Reset();
    }
}
