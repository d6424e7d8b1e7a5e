/*
 * Fills one leaderboard row from a DalmelixLBFriend: score or greeting text, name, level star,
 * frame, crown and a photo loaded in the background, with IsInvitable choosing between an invite
 * look and a ranked look. Clicking the row invites an invitable friend or pokes a ranked Facebook
 * friend with a message built from per-level scores. When the row has no Facebook id and friends
 * permission is missing, the click asks for that permission instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Welrinor.Dalmelix;

public class DalmelixLBFriendUI : MonoBehaviour {
	public Image photo;
	public Image crown;
	public FriendFrame frame;
	public WelrinorText scoreText;
	public TruncateName nameText;
	public TruncateName alternatePhotoText;
	public LBStar star;

	public bool animateMyself = false;

	private DalmelixLBFriend user;
	private long score;

	public void Initialize(DalmelixLBFriend user)
	{
		this.user = user;

		// The score text is cleared first so a reused row never keeps the previous friend's value;
		// a ranked friend with score 0 stays blank.
		if(scoreText != null)
		{
			scoreText.Set("");
			if(this.user.IsInvitable)
			{
				scoreText.Set(TextStrings.Get(Google2u.Localization.rowIds.ID_HELLO));
			}
			else if(!this.user.IsInvitable && user.Score > 0)
			{
				scoreText.Set(Welrinor.WelrinorStringLib.getNumberString(user.Score));
			}
		}
		
		if(nameText != null)
			nameText.SetText(user.Name);

		if(alternatePhotoText != null)
			alternatePhotoText.SetText(string.Empty);

		if(star != null)
		{
			star.Reset();
			
			if(this.user.IsInvitable)
			{
				star.Set(SpriteLoader.Instance.others.invitableStar, string.Empty, true);
			}
			else
			{
				star.Set(SpriteLoader.Instance.others.leaderboardStar, Welrinor.WelrinorStringLib.getNumberString(user.GetMaxLevel()), false);
			}
		}

		if(frame != null && Dalmelix.Instance.IsConnected)
		{
		    frame.Reset();
			if(this.user.IsInvitable)
			{
				frame.SetInvitable();
			}
			else
			{
				frame.SetLevel((int)Dalmelix.Instance.ScoreManager.GetUserMaxLevelScore(user.UserId));
			}
		}
	
		if(crown != null)
		{
			crown.gameObject.SetActive(this.user.IsTopRanker);
			if(this.user.IsTopRanker && SpriteLoader.Instance.others.winnerCrown != null)
				crown.sprite = SpriteLoader.Instance.others.winnerCrown;
		}

		//Random Multiple Photos
		if(photo != null)
		{
			var randomize = photo.GetComponent<RandomImage>();
			if(randomize != null)
			{
				randomize.enabled = true;
				randomize.SetNow();
			}

			user.LoadPhoto((result) =>
			               {
				               // The download can finish after this row was destroyed, so Unity's
				               // destroyed-object null check ends the callback early.
				               if(this == null) return;
				               
				               // A valid texture replaces the randomized placeholder and stops it
				               // changing; otherwise the friend's name is shown where the photo
				               // would be.
				               if(DownloadImage.Instance.IsValidTex2D(result))
				               {
					               if(randomize != null)
					               	   randomize.enabled = false;

					               photo.sprite = WelrinorUILib.SpriteFromTexture2d(result);
				               }
				               else if(alternatePhotoText != null)
				               {
					               alternatePhotoText.SetText(user.Name);
				               }
			               });
		}

		if(animateMyself && photo != null)
		{
			var anim = photo.GetComponent<Animator>();
			if(anim != null)
				anim.enabled = (animateMyself && this.user.UserId == Dalmelix.Instance.UserId);
		}
	}
	
	public void FriendClicked()
	{
		var fbId = user.GetFbId();
		if(!string.IsNullOrEmpty(fbId))
		{
			WelrinorLog.Info("clicked fb friend: "+user.Name);
			if(user.IsInvitable)
			{
				FbAppRequestManager.Instance.SendInvite(fbId, null);
			}
			else
			{
				FbAppRequestManager.Instance.Poke(fbId, GetPokeMessage(user.UserId));
			}
		}
		else if(!FacebookManager.Instance.HasGrantedFriendsPermissions)
		{
			FacebookManager.Instance.LoginWithFriendsPermission();
		}
		else
		{
			WelrinorLog.Warn("Not fb user: " + user.SocialId + "  ,  " + user.UserId);
		}
	}

	/// <summary>
	/// Picks the poke text for the queued level, or for the analytics current or max level when
	/// none is queued. For example, my 900 against the friend's 1200 gives the chasing message,
	/// while a higher own score gives the boo message. Without analytics, or without a positive
	/// level, the generic sharing text is used.
	/// </summary>
	private string GetPokeMessage(string fUserId)
	{
		if(WelrinorSingleton<WelrinorGoogleAnalytics>.HasInstance)
		{
			int level = LevelSelectController.QueuedLevel;
			if(level <= 0)
			{
				level = WelrinorGoogleAnalytics.Instance.GetCurrentOrMaxLevel();
			}
			
			if(level > 0)
			{
				long fScore = Dalmelix.Instance.ScoreManager.GetScore(fUserId, level);
				long myScore = Dalmelix.Instance.ScoreManager.GetMyScore(level);
				if(myScore > fScore)
				{
					return Communicator.GetBooMessage(level);
				}
				else 
				{
					return Communicator.GetChasingMessage(level);
				}
			}
		}
		return Communicator.GetSharingText();
	}
}
