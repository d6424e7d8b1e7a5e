/*
 * Builds the gift panel from the Facebook singleton's app requests. Whenever requests load or the
 * panel is enabled, they are filtered to pending, unexpired, not yet completed, non-duplicate
 * requests outside the per-sender cooldown. Rows are then created or reused for them, and the send
 * and accept sections are shown as needed. Completing a request, singly through a row's callback
 * or in bulk, adds its id to a set persisted in obscured prefs and deletes it; the bulk actions
 * also reload the list after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using Welrinor;


[System.Obsolete("No gifts from BBP onwards. Only is Blossom and BSM")]
public class FbGiftsUI : MonoBehaviour
{
    public GameObject noGifts;

    public Transform prefabParent;
    public FbGiftItem giftItemPrefab;

    public Transform acceptParent;
    public Transform sendParent;

    /// <summary>
    /// Given by the button that creates this panel; CheckAnimator plays it while any valid request
    /// is pending and stops it otherwise.
    /// </summary>
    public Animation giftButtonAnimator;

    const string PP_KEY_COMPLETED_REQUESTS = "FbGiftsUI.CompletedRequests";
    /// <summary>
    /// Hours that must pass after completing a request before another with the same object, action
    /// type and sender is accepted.
    /// </summary>
    public const int GIFT_GAP_HOURS = 10;
    /// <summary>
    /// 168 hours; older requests are deleted during filtering.
    /// </summary>
    public const int GIFT_EXPIRY_HOURS = 24 * 7;

    const string OBJECT_GOLD = "FB_OBJECT_ID_GOLD";
    const string OBJECT_LIFE = "FB_OBJECT_ID_LIFE";

    /// <summary>
    /// Rebuilt from scratch on every load; its order decides which row shows which request.
    /// </summary>
    List<FB_AppRequest> pendingValidRequest = new List<FB_AppRequest>();
    HashSet<string> completedRequests = new HashSet<string>();

    List<FbGiftItem> giftItemList = new List<FbGiftItem>();

    void Awake()
    {
        // Removing before adding keeps the handler from being attached twice.
        SPFacebook.OnAppRequestsLoaded -= OnAppRequestsLoaded;
        SPFacebook.OnAppRequestsLoaded += OnAppRequestsLoaded;
        // Falls back to an empty set when nothing is stored under the key.
        completedRequests = WelrinorJsonConvert.DeserializeObscuredPrefs<HashSet<string>>(PP_KEY_COMPLETED_REQUESTS, new HashSet<string>());
        giftItemPrefab.gameObject.SetActive(false);
        noGifts.SetActive(false);
    }

    void OnEnable()
    {
        // Reruns the filter on the requests already held, so reopening the panel reflects
        // completions and expiries since it was last shown.
        OnAppRequestsLoaded(null);
    }

    void OnDestroy()
    {
        // Saved again on destroy; each completion is also saved as it happens.
        ObscuredPrefs.SetString(PP_KEY_COMPLETED_REQUESTS, WelrinorJsonConvert.SerializeObject(completedRequests));
        LeanTween.cancel(gameObject);
        SPFacebook.OnAppRequestsLoaded -= OnAppRequestsLoaded;
    }

    void OnAppRequestsLoaded(FB_Result dummy)
    {
        pendingValidRequest.Clear();
        foreach (FB_AppRequest req in Singleton<SPFacebook>.Instance.AppRequests)
        {
            // Short-circuit order matters: expired requests are deleted before the other checks,
            // and IsUniqueGiftRequest only ever sees requests that have an object.
            if (IsValidGiftRequest(req) && IsUniqueGiftRequest(req) && ValidTimedRequest(req))
            {
                pendingValidRequest.Add(req);
            }
        }
        CheckAnimator();
        InitializeUI();
    }

    public void CheckAnimator()
    {
        if (giftButtonAnimator != null)
        {
            if (pendingValidRequest.Count > 0)
                giftButtonAnimator.Play();
            else
                giftButtonAnimator.Stop();
        }
    }

    bool IsValidGiftRequest(FB_AppRequest request)
    {
        //accepting request only valid within 24*7 hours
        if (DateTime.UtcNow.Subtract(request.CreatedTime).TotalHours > GIFT_EXPIRY_HOURS)
        {
            // Expired requests are deleted as a side effect, so every caller of this check may
            // delete requests.
            request.Delete();
            return false;
        }

        if (completedRequests.Contains(request.Id))
            return false;

        return request.State == FB_AppRequestState.Pending && request.Object != null;
    }

    bool IsUniqueGiftRequest(FB_AppRequest request)
    {
        foreach (FB_AppRequest other in pendingValidRequest)
        {
            // Compares only with requests already kept in this pass, so the first of several
            // matching requests wins and later ones are dropped.
            if (other.FromId == request.FromId && other.ActionType == request.ActionType && other.Object.Id == request.Object.Id && other.State == FB_AppRequestState.Pending)
            {
                return false;
            }
        }
        return true;
    }

    string GetRequestKey(FB_AppRequest request)
    {
        // An object id, action name and sender id joined with hyphens, such as
        // FB_OBJECT_ID_LIFE-Accept-123; the cooldown date is stored per key.
        return request.Object.Id + "-" + request.ActionType + "-" + request.FromId;
    }

    bool ValidTimedRequest(FB_AppRequest request)
    {
        // With no stored date, DateTime.MinValue makes the gap enormous, so an unseen key passes;
        // a key set 3 hours ago gives 3 > 10, false, and is filtered out.
        return DateTime.UtcNow.Subtract(WelrinorObscuredPrefs.GetDate(GetRequestKey(request), DateTime.MinValue)).TotalHours > GIFT_GAP_HOURS;
    }

    void SpawnGiftItems(int requests)
    {
        // Rows are only ever added: with 4 rows and 6 requests two are instantiated, while 6 rows
        // and 4 requests create none.
        if (requests <= giftItemList.Count)
            return;
        int toSpawn = requests - giftItemList.Count;
        for (int i = 0; i < toSpawn; i++)
        {
            FbGiftItem newItem = Instantiate(giftItemPrefab) as FbGiftItem;
            newItem.transform.SetParent(prefabParent, false);
            giftItemList.Add(newItem);
        }
    }

    void InitializeUI()
    {
        // All rows and both sections are hidden first, then the first N rows are filled in list
        // order, so surplus rows from an earlier, longer list stay hidden.
        SpawnGiftItems(pendingValidRequest.Count);
        sendParent.gameObject.SetActive(false);
        acceptParent.gameObject.SetActive(false);
        foreach (FbGiftItem item in giftItemList)
        {
            item.gameObject.SetActive(false);
        }

        bool hasSend = false;
        bool hasAccept = false;

        for (int i = 0; i < pendingValidRequest.Count; i++)
        {
            giftItemList[i].Initialize(pendingValidRequest[i], AcceptRequest);
            giftItemList[i].gameObject.SetActive(true);
            if (pendingValidRequest[i].ActionType == FB_RequestActionType.Send)
                hasSend = true;
            if (pendingValidRequest[i].ActionType == FB_RequestActionType.Accept)
                hasAccept = true;
        }
        sendParent.gameObject.SetActive(hasSend);
        acceptParent.gameObject.SetActive(hasAccept);
        noGifts.SetActive(!hasSend && !hasAccept);
    }

    public void AwardGift(FB_AppRequest req)
    {
        WelrinorSingleton<GiftManager>.Instance.GiveGift(GetReward(req));
    }

    GiftManager.GiftReward GetReward(FB_AppRequest req)
    {
        // Gold requests give 5 gems and life requests 1 life.
        if (req.Object.Id == OBJECT_GOLD)
        {
            return new GiftManager.GiftReward(GiftManager.GiftType.GEMS, 5, ReasonLabel.FbGifts);
        }
        else if (req.Object.Id == OBJECT_LIFE)
        {
            return new GiftManager.GiftReward(GiftManager.GiftType.LIFE, 1, ReasonLabel.FbGifts);
        }
        //default to 5 gems
        return new GiftManager.GiftReward(GiftManager.GiftType.GEMS, 5, ReasonLabel.FbGifts);
    }

    void AcceptRequest(FB_AppRequest req, Action<bool> onComplete = null)
    {
        // Rechecked because the request may have expired or been completed since the row was
        // built.
        if (!IsValidGiftRequest(req))
        {
            if (onComplete != null)
                onComplete(false);
            return;
        }

        if (req.ActionType == FB_RequestActionType.Send)
        {
            // For Send requests, completion and the cooldown date are recorded only after the send
            // succeeds; an error or cancel reports failure to the row and leaves the request
            // pending.
            WelrinorSingleton<FbGiftManager>.Instance.SendGift(req.Object.Id, req.FromId, (res) =>
            {
                bool success = string.IsNullOrEmpty(res.Error) && !res.Cancelled;
                if (onComplete != null)
                    onComplete(success);
                if (success)
                {
                    CompleteRequest(req);
                    WelrinorObscuredPrefs.SetDate(GetRequestKey(req), DateTime.UtcNow);
                }
            });
        }
        else if (req.ActionType == FB_RequestActionType.Accept)
        {
            // Accept requests are awarded at once and reported as success without waiting on any
            // network call.
            AwardGift(req);

            if (onComplete != null)
                onComplete(true);
            CompleteRequest(req);
            WelrinorObscuredPrefs.SetDate(GetRequestKey(req), DateTime.UtcNow);
        }
    }

    /// <summary>
    /// Collects rewards for every valid Accept request, shows them in a single GiftUI call and
    /// reloads after one second; no cooldown date is written here.
    /// </summary>
    public void AcceptAwardGifts()
    {
        List<GiftManager.GiftReward> rewardList = new List<GiftManager.GiftReward>();
        foreach (FB_AppRequest req in pendingValidRequest)
        {
            if (req.ActionType == FB_RequestActionType.Accept && IsValidGiftRequest(req))
            {
                rewardList.Add(GetReward(req));
                CompleteRequest(req);
            }
        }
        // When nothing qualified, nothing is shown and no reload is scheduled.
        if (rewardList.Count > 0)
        {
            WelrinorSingletonScene<GiftUI>.Instance.GiveGifts(rewardList);
            Reload(1);
        }
    }

    /// <summary>
    /// Groups the senders of valid Send requests by object, so each object needs only one SendGift
    /// call covering all recipients.
    /// </summary>
    public void AcceptSendGifts()
    {
        List<string> goldReq = new List<string>();
        List<string> lifeReq = new List<string>();
        foreach (FB_AppRequest req in pendingValidRequest)
        {
            if (req.ActionType == FB_RequestActionType.Send && IsValidGiftRequest(req))
            {
                if (req.Object.Id == OBJECT_GOLD)
                {
                    goldReq.Add(req.FromId);
                }
                else if (req.Object.Id == OBJECT_LIFE)
                {
                    lifeReq.Add(req.FromId);
                }
                // Each qualifying request is marked completed here, before SendGift is called.
                CompleteRequest(req);
            }
        }
        if (goldReq.Count > 0)
        {
            WelrinorSingleton<FbGiftManager>.Instance.SendGift(OBJECT_GOLD, goldReq.ToArray());
        }
        if (lifeReq.Count > 0)
        {
            WelrinorSingleton<FbGiftManager>.Instance.SendGift(OBJECT_LIFE, lifeReq.ToArray());
        }
        // Reload runs even when nothing was sent, using the default one-second delay.
        Reload();
    }

    void CompleteRequest(FB_AppRequest req)
    {
        // The id is recorded before deletion, so the filter skips this request even if it still
        // appears in the loaded list.
        completedRequests.Add(req.Id);
        ObscuredPrefs.SetString(PP_KEY_COMPLETED_REQUESTS, WelrinorJsonConvert.SerializeObject(completedRequests));
        req.Delete();
    }

    void Reload(float delay = 1f)
    {
        // Tied to this gameObject, so OnDestroy's LeanTween.cancel drops a pending reload.
        LeanTween.delayedCall(gameObject, delay, () =>
        {
            if (this != null)
                OnAppRequestsLoaded(null);
        });
    }
}
