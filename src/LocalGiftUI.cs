/*
 * Drives the map's local gift button. Outside test builds the button stays locked until level 9 is
 * unlocked; once unlocked, it counts down to the next gift and marks the gift ready when
 * PlayGiftManager reports availability. Clicking a ready gift builds three distinct random rewards
 * and opens the gift window, and GiveSelectedGift then awards the reward at a chosen index.
 * Clicking early shows a dialog with the remaining time. Giving any gift clears the ready flag,
 * resets the gift timer and hands the reward to GiftManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using System.Collections.Generic;
using GiftReward = GiftManager.GiftReward;
using FreeGift = GiftManager.GiftReward;
using Google2u;

public class LocalGiftUI : WelrinorUpdater
{

    [SerializeField]
    UnicodeManualText timerText;
    [SerializeField]
    Image icon;
    [SerializeField]
    Animation anim;
    [SerializeField]
    FreeGiftUI giftWindowUI;
    [SerializeField]
    Material unlockMaterial;
    [SerializeField]
    Material lockMaterial;

    [SerializeField]
    GameObject footer;

    bool isGiftReady;
    bool isLocked;
    public GiftManager.GiftReward[] Rewards
    {
        get { return rewards; }
    }
    GiftManager.GiftReward[] rewards;

    void Start()
    {
        // MaxLevelUnlocked of 8 keeps the button locked and 9 unlocks it; AppConfig.TEST unlocks
        // it regardless of level.
        isLocked = !AppConfig.TEST && UnlockManager.Instance.MaxLevelUnlocked < 9;

        // Apply select icon material
        List<Image> imgs = new List<Image>(GetComponentsInChildren<Image>(true));
        imgs.Add(GetComponent<Image>());

        // The null check covers the case where this object has no Image of its own.
        imgs.ForEach(x =>
        {
            if (x != null)
            {
                x.material = isLocked ? lockMaterial : unlockMaterial;
            }
        });

        footer.SetActive(!isLocked);

        anim.enabled = false;
        GetComponent<Button>().enabled = !isLocked;
        // A locked button has its Button disabled and skips ResetGift, and WelrinorUpdate does
        // nothing while isLocked is set.
        if (isLocked)
        {
            return;
        }

        {
            ResetGift();
        }
    }

    protected override void WelrinorUpdate()
    {
        // Once the gift is ready, polling stops until GiveGift clears isGiftReady.
        if (!isGiftReady && !isLocked)
        {

            if (PlayGiftManager.Instance.IsAvailable())
            {
                MarkGiftAsReady();
            }
            else
            {

                timerText.SetPlain(PlayGiftManager.Instance.GetRemainingTimeString());
            }
        }
    }

    void ResetGift()
    {
        anim.enabled = false;
        anim.transform.localScale = Vector3.one;

        timerText.transform.parent.gameObject.SetActive(true);
    }

    void MarkGiftAsReady()
    {
        isGiftReady = true;
        anim.enabled = true;

        timerText.transform.parent.gameObject.SetActive(false);
        timerText.SetUnicode(TextStrings.Get(Google2u.Localization.rowIds.ID_READY));
    }

    void AwardGift()
    {
        this.rewards = GetLocalGifts(3);
        giftWindowUI.Show();
    }

    public void ButtonClicked()
    {
        WelrinorGoogleAnalytics.Instance.SendEventHit("Button", "MapButtonClicked", "MapLocalGift");

        if (isGiftReady)
        {
            AwardGift();
        }
        else
        {
            var myDialog = WelrinorDialog.Instance;
            // The dollar sign in the rich-text template is replaced with the remaining-time string
            // after ValidateRTL, so the time appears with the template's size and colour.
            var message = TextStrings.GetFmt(Google2u.Localization.rowIds.ID_NEXT_GIFT_IN, string.Format("<size=60><color=#E52C2CFF>$</color></size>".ValidateRTL().Replace("$", PlayGiftManager.Instance.GetRemainingTimeString())));
            var header = TextStrings.Get(Google2u.Localization.rowIds.ID_TREASURE);
            var img = SpriteLoader.Instance.others.giftBox;
            myDialog.Show(message, header, null, true, img, TweenMe.ShowEffect.Scale0to1);
        }
    }

    public void GiveSelectedGift(int selected, Vector3 position, Action onAwarded = null)
    {
        // rewards is filled only by AwardGift, so this must follow it, and selected must be an
        // index into that array.
        GiftReward result = rewards[selected];
        GiveGift(result, position, onAwarded);
    }

    void GiveRandomGift(Vector3? initialPos = null)
    {
        GiftReward result = NewLocalGift();
        GiveGift(result, initialPos);
    }

    void GiveGift(GiftReward gift, Vector3? initialPos = null, Action onAwarded = null)
    {
        isGiftReady = false;
        ResetGift();
        PlayGiftManager.Instance.Reset();
        GiftManager.Instance.GiveGift(gift, initialPos, onAwarded);
    }

    public GiftManager.GiftReward[] GetLocalGifts(int n = 3)
    {
        GiftReward[] result = new GiftReward[n];
        // Each slot is redrawn up to five times while its value matches an earlier slot. After the
        // fifth try a duplicate is kept, so fewer distinct gifts than slots still ends the loop.
        // The finished array is then shuffled.
        for (int i = 0; i < result.Length; i++)
        {
            int safety = 0;
            bool isAlreadyAdded = false;
            do
            {
                result[i] = NewLocalGift();
                isAlreadyAdded = false;
                for (int j = 0; j < i; j++)
                {
                    if (result[i].IsSameValue(result[j]))
                    {
                        isAlreadyAdded = true;
                        break;
                    }
                }
                safety++;
            } while (isAlreadyAdded && safety < 5);
        }
        result.Shuffle();
        return result;
    }

    GiftManager.GiftReward NewLocalGift()
    {
        GiftReward result = GiftManager.Instance.GetRandomGift();
        // Only gems get a quantity from config. The first local gift uses the first-gift list and
        // later gifts use the regular list; every other type gets 1.
        result.quantity = GetMyQuantity(result.type);
        result.reason = ReasonLabel.LocalGift;
        return result;
    }


    private int GetMyQuantity(GiftManager.GiftType myGiftType)
    {
        switch (myGiftType)
        {
            case GiftManager.GiftType.GEMS:
                return WelrinorRandom.pickRandom<int>(GiftUI.IsFirstGift(ReasonLabel.LocalGift) ? AppConfig.FirstGoldGift.GoldGiftLocal : AppConfig.GoldGiftLocal);
        }
        return 1;
    }
}
