/*
 * Drives a leaderboard button that shows one rival for the current level: the nearest listed
 * player whose score is still above the player's live score. If there is no such player, it shows
 * a random invitable friend, or else the player's own photo. OnEnable decides whether the button
 * is active and runs Refresh. Refresh picks the rival and sets winTargetScore, invitableToken and
 * fbFriendId. Update re-runs Refresh once the live score passes the target. OnClick reads the
 * token and id Refresh left behind to choose between logging in, inviting, poking and pausing.
 */
using UnityEngine;
using Welrinor.Dalmelix;
using UnityEngine.UI;
using System;
using System.Linq;
using Welrinor;

public class FbFriend : WelrinorButtonBase {
    public Image photo;
    public WelrinorText score;
    public WelrinorText myName;
    public GameSceneController gameSceneController;

    /// <summary>
    /// Set only in OnEnable; when false, Update and the initial Refresh are skipped entirely.
    /// </summary>
    bool IsEnabled;
    /// <summary>
    /// Index into LevelScoreList of the current rival, or -1 when the backward scan in Refresh
    /// found none.
    /// </summary>
    int winIndex;
    /// <summary>
    /// Score that makes Update pick a new rival. 0 means no rival, so no automatic refresh happens.
    /// long.MaxValue is used for the fallback displays so that Update can never fire.
    /// </summary>
    long winTargetScore;
    string invitableToken;
    string fbFriendId;

    /// <summary>
    /// Last texture and fallback name handed to TweenSprite, used to skip re-fading the same
    /// picture when Refresh runs again.
    /// </summary>
    Texture2D prevText2D;
    string prevFallback;

    public int Score
    {
        get
        {
            return gameController.currentScore;
        }
    }

    GameplayController gameController
    {
        get
        {
            return WelrinorSingletonScene<GameplayController>.Instance;
        }
    }

    void OnEnable()
    {
        base.OnEnable();
        // Hides the score text until Refresh finds a rival with a visible score.
        SetScore(string.Empty);
        // Active when the leaderboard service is initialised and the level list has entries, or
        // (next line) when there are invitable friends to show instead.
        IsEnabled = WelrinorSingleton<Dalmelix>.HasInstance && WelrinorSingleton<Dalmelix>.Instance.IsInitialized && WelrinorSingletonSafe<DalmelixLBCanvas>.HasInstance && WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.LevelScoreList.Count > 0;
        IsEnabled = IsEnabled || (WelrinorSingleton<WelrinorSPFacebook>.HasInstance && WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends != null && WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends.Count > 0);
        photo.overrideSprite = null;
        // Clearing the cache makes the first TweenSprite after re-enabling always fade in, even if
        // the texture matches the one shown before.
        prevText2D = null;
        prevFallback = null;
        if (!IsEnabled)
        {
            return;
        }
        Refresh();
    }

    void Update()
    {
        if (!IsEnabled)
        {
            return;
        }

        // Example: if the rival has 500 and the live score reaches 501, Refresh runs and scans for
        // the next entry above 501.
        if (winTargetScore > 0 && Score > winTargetScore)
        {
            Refresh();
        }
    }

    protected override void OnClick()
    {
        base.OnClick();

        // One action per click in priority order: log in first; then invite if Refresh chose an
        // invitable friend; then poke a rival with a social id; otherwise pause the game.
        if (!WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn)
        {
            WelrinorSingleton<FacebookManager>.Instance.Login();
        }
        else if (!string.IsNullOrEmpty(invitableToken))
        {
            WelrinorSingleton<FbAppRequestManager>.Instance.SendInvite(invitableToken, null);
            // Refresh after an invite so the button can move on to another candidate.
            Refresh();
        }
        else if (!string.IsNullOrEmpty(fbFriendId))
        {
            WelrinorSingleton<FbAppRequestManager>.Instance.Poke(fbFriendId, null, null);
            Refresh();
        }
        else
        {
            gameSceneController.PauseGame(true);
        }
    }

    void Refresh()
    {
        if (myName != null)
        {
            myName.Set(string.Empty);
        }
        SetScore(string.Empty);
        // Scans from the last entry towards the first and stops at the first non-invitable entry
        // whose score beats the live score. Example: scores [900, 500, 200] and live score 300
        // skip 200 and stop at index 1 (500). With live score 950, no entry matches and winIndex
        // ends at -1.
        winIndex = DalmelixLBCanvas.Instance.LevelScoreList.Count - 1;
        for (; winIndex >= 0; --winIndex)
        {
            if (!DalmelixLBCanvas.Instance.LevelScoreList[winIndex].IsInvitable && DalmelixLBCanvas.Instance.LevelScoreList[winIndex].Score > Score)
            {
                break;
            }
        }
        // Reset before choosing, so a case that finds nothing leaves no stale token, id or target
        // for OnClick and Update.
        winTargetScore = 0;
        invitableToken = null;
        fbFriendId = null;

        DalmelixLBFriend winner = GetWin();
        if (winner != null)
        {
            winTargetScore = winner.Score;
            if (winner.IsInvitable)
            {
                SetScore(string.Empty);
                // The social id is stored only for social-network users, so other rivals leave
                // both fields null and a click falls through to pausing.
                if (winner.IsFbUser())
                {
                    invitableToken = winner.GetFbId();
                }
            }
            else
            {
                SetScore(winner.Score.ToString());
                if (winner.IsFbUser())
                {
                    fbFriendId = winner.GetFbId();
                }
            }
            // The photo arrives through a callback, so TweenSprite may run after later Refresh
            // calls. Its texture/name cache stops repeated fades of the same image.
            winner.LoadPhoto(res => {
                TweenSprite(photo, res, winner.Name);
            });
        }
        else if (WelrinorSingleton<WelrinorSPFacebook>.HasInstance && WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends != null && WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriends.Count > 0)
        {
            // The random friend stays until the next manual Refresh, because Update's comparison
            // can never exceed long.MaxValue.
            winTargetScore = long.MaxValue;
            SetScore(string.Empty);

            var invitableFriend = WelrinorRandom.pickRandom(WelrinorSingleton<WelrinorSPFacebook>.Instance.WelrinorInvitableFriendsList, 10);
            invitableToken = invitableFriend.Id;
            WelrinorSingleton<WelrinorSPFacebook>.Instance.LoadFbUserPhoto(invitableFriend, res => {
                TweenSprite(photo, res, invitableFriend.Name);
            }, false);
        }
        else if (WelrinorSingletonSafe<DalmelixLBCanvas>.HasInstance && WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.MyPhoto != null)
        {
            winTargetScore = long.MaxValue;
            SetScore(string.Empty);
            TweenSprite(photo, WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.MyPhoto);
            invitableToken = null;
        }
    }

    void TweenSprite(Image toSet, Texture2D photo, string fallbackName = "")
    {
        // A null texture keeps whatever is currently shown. The same texture with the same
        // fallback name is ignored to avoid a flicker.
        if (photo == null || (prevText2D == photo && prevFallback == fallbackName))
        {
            return;
        }
        if (myName != null)
        {
            myName.Set(string.Empty);
        }
        prevText2D = photo;
        prevFallback = fallbackName;

        // Fades down to 0.1 alpha over 0.4 s, swaps the sprite while dim, then fades back to full
        // over 0.6 s. An unusable texture clears the sprite and shows the fallback name as text
        // instead.
        TweenAlpha(toSet, 0.1f, 0.4f, () => {
            if (WelrinorSingleton<DownloadImage>.Instance.IsValidTex2D(photo))
            {
                toSet.sprite = WelrinorUILib.SpriteFromTexture2d(photo);
            }
            else
            {
                toSet.sprite = null;
                if (myName != null)
                {
                    myName.Set(fallbackName);
                }
            }
            TweenAlpha(toSet, 1, 0.6f);
        });
    }

    void TweenAlpha(Image toTween, float dest, float time, Action onComplete = null)
    {
        // this == null catches a destroyed component, which Unity reports as null. Callbacks from
        // photo loads can arrive after the object is gone.
        if (this == null || toTween == null)
        {
            return;
        }
        var img = toTween.GetComponent<RectTransform>();
        
        // Without a RectTransform there is nothing to tween, so the completion runs at once and
        // the sprite swap still happens.
        if (img == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        // Ignoring time scale keeps the fade running while the game is paused with a time scale of
        // 0.
        LeanTween.alpha(img, dest, time).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    DalmelixLBFriend GetWin()
    {
        if (0 <= winIndex && winIndex < DalmelixLBCanvas.Instance.LevelScoreList.Count)
        {
            return DalmelixLBCanvas.Instance.LevelScoreList[winIndex];
        }
        return null;
    }

    DalmelixLBFriend GetLose()
    {
        int loseIndex = winIndex + 1;
        if (0 <= loseIndex && loseIndex < DalmelixLBCanvas.Instance.LevelScoreList.Count)
        {
            return DalmelixLBCanvas.Instance.LevelScoreList[loseIndex];
        }
        return null;
    }

    /// <summary>
    /// An empty or null text hides the whole score object instead of showing a blank label.
    /// </summary>
    void SetScore(string scoreTxt)
    {
        if (string.IsNullOrEmpty(scoreTxt))
        {
            score.gameObject.SetActive(false);
        }
        else
        {
            score.gameObject.SetActive(true);
            score.Set(scoreTxt);
        }
    }
}
