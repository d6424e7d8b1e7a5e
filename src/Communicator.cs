/*
 * Holds the game's fixed identifiers and links, and hands out localized texts for players. Store
 * packages, ad units, icons and notification-icon names are compile-time constants. PACKAGE picks
 * a package name at run time from the store build checks. The text getters share one pattern:
 * CheckLanguage runs first and drops every cached text array when TextStrings reports a new
 * language code, then the array is rebuilt lazily and one entry is picked at random. Taunt
 * messages skip the cache, build their strings on each call, and read TextStrings only when the
 * language is not English.
 */
using UnityEngine;
using System;
using rowIds = Google2u.Localization.rowIds;
using Welrinor;

public class Communicator
{
	public const string DEFAULT_CHINESE_CODE = "ZH-CN";
	public const string IOS_APP_ID = "<IOS_APP_ID>";

	public const string DALMELIX_IDENTITY = "<COGNITO_IDENTITY_POOL_ID>";

	public const string GAME_NAME = "Beach Pop";

	public const string WEBSITE_LINK = "beachpop.example";
	public const string OOGA_LINK = "short.example/bp";

	/// <summary>
	/// Built from WEBSITE_LINK at compile time, so editing that constant also changes this address,
	/// the level config folder path and every promo image address below.
	/// </summary>
	public const string WEBSITE_URI = "http://" + WEBSITE_LINK;

	public const string PACKAGE_NAME = "com.calvolin.BeachPop";
	public const string PACKAGE_NAME_AMAZON = PACKAGE_NAME;
	public const string PACKAGE_NAME_UNDERGROUND = "com.calvolin.BeachPop.underground";

	public const string BUNDLE_ID = "com.calvolin.BeachPop";
	public const string IOS_URL_SCHEME = "beachpop";

	// --------------------------------------------------- levels files ---------
	public const string LEVEL_CONFIG_FOLDER_PATH = "https://s3.amazonaws.com/" + WEBSITE_LINK + "/ref/";
	public const string MY_GOOGLE_DEV_URL = "market://search?q=pub:CalvoLin";


	//--------------------------------------------------------------------
	public static String PACKAGE	{
		get {
			// The underground check runs before the plain store check, so a build for which both
			// report true gets the underground package name. Any other build gets the default
			// package name.
			if(WelrinorLibSetting.IsAmazonUnderground()){
				return PACKAGE_NAME_UNDERGROUND;
			}else if(WelrinorLibSetting.IsAmazon()){
				return PACKAGE_NAME_AMAZON;
			}else{
				return PACKAGE_NAME;
			}
		}
	}


	/// <summary>
	/// Maps a Facebook app id to a Dalmelix game id by exact, case-sensitive string match. Any id not
	/// listed yields string.Empty, and so does null, because a switch on a null string matches no
	/// case. Callers must test for an empty result, not for null.
	/// </summary>
	public static string GetDalmelixGameIdFromFbGameId( string fbGameId ){
		switch( fbGameId ){
		case "<FACEBOOK_APP_ID_BABY_PET_RESCUE>":
			return "BabyPetRescue";
		case "<FACEBOOK_APP_ID_BABY_WITCH>":
			return "BabyWitch";
		case "<FACEBOOK_APP_ID_VEGGIE_PARTY>":
			return "VeggieParty";
		case "<FACEBOOK_APP_ID_BUBBLE_BLOSSOM>":
			return "BubbleBlossom";
		case "<FACEBOOK_APP_ID_BABY_BUBBLE_BIRD>":
			return "BabyBubbleBird";
		case "<FACEBOOK_APP_ID_BUBBLE_SHOOTER_WITCH>":
			return "BubbleShooterWitch";
		case "<FACEBOOK_APP_ID_BUBBLE_BIRDS_POP>":
			return "BubbleBirdsPop";
		case "<FACEBOOK_APP_ID_GUMMY_POP>":
			return "GummyPop";
		case "<FACEBOOK_APP_ID_BUBBLE_FARMER>":
			return "BubbleFarmer";
		case "<FACEBOOK_APP_ID_BUBBLE_FROZEN_MANIA>":
			return "BubbleFrozenMania";
		case "<FACEBOOK_APP_ID_SPACE_CATS_POP>":
			return "SpaceCatsPop";
		}
		return string.Empty;
	}

	/// <summary>
	/// The short link appended to share texts and English taunts, so changing OOGA_LINK changes all
	/// of them.
	/// </summary>
	static string GAME_LINK{
		get {
			return OOGA_LINK;
		}
	}


    public static string GetMyPromoPicPath()
    {
        return WelrinorRandom.pickRandom(myPromoPics);
    }

    public class SupportedAspectRatio{
        public const float MIN_ASPECT_RATIO = 1.3f;
        public const float MAX_ASPECT_RATIO = 1.78f;

        public const float CANVAS_SCALOR_MIN_AR = 1.3333f;
        public const float CANVAS_SCALOR_MAX_AR = 1.7778f;
    }

    public class AdmobUnits 
    {
        public class Ios
        {
            public const string Interstitial = "<ADMOB_IOS_INTERSTITIAL_UNIT_ID>";
			public const string RewardedVideo = "<ADMOB_IOS_REWARDED_VIDEO_UNIT_ID>";
			public const string InterstitialChartboost = "<ADMOB_IOS_INTERSTITIAL_CHARTBOOST_UNIT_ID>";
        }

        public class Android
        {
			public const string Interstitial = "<ADMOB_ANDROID_INTERSTITIAL_UNIT_ID>";
			public const string RewardedVideo = "<ADMOB_ANDROID_REWARDED_VIDEO_UNIT_ID>";
			public const string InterstitialChartboost = "<ADMOB_ANDROID_INTERSTITIAL_CHARTBOOST_UNIT_ID>";
		}
    }

	public class GameIcons{
		public const string Android = "Assets/GameIcons/gameicon-android.png";
		public const string Underground = "Assets/GameIcons/gameicon-underground.png";
	}
	/// <summary>
	/// Static but not const, so unlike the values above it can be changed at run time.
	/// </summary>
	public static bool HAS_TWO_AMAZON_APPS = false;

	public static string[] MY_IOS_APPS = {"babywitch","babychocolateland","babypetrescue", 
		"veggieparty","bubbleblossom","bubbleshooterwitch","bubblebirdspop","gummypop",
		"bubblefarmer","frozenpop","spacecatspop","beachpop",


		"dreampop",
		"witchpop",
		"bubblebabies",
		"pandabubblepop",
		"cookiecheescake",
		"witchpop",
		"slotsbluediamond",
	};

	private static string[] myPromoPics = {
		"https://s3.amazonaws.com/" + WEBSITE_LINK + "/ref/interstitials/1.png",
		"https://s3.amazonaws.com/" + WEBSITE_LINK + "/ref/interstitials/2.png",
		"https://s3.amazonaws.com/" + WEBSITE_LINK + "/ref/interstitials/3.png",
		"https://s3.amazonaws.com/" + WEBSITE_LINK + "/ref/interstitials/4.png" };

	public class AndroidNotificationIcons{
		public const string CURRENCY_ICON = "currency";
		public const string LIFE_ICON = "life";
		public const string SPIN_WHEEL_ICON = "spinwheel";
		public const string DEFAULT_ICON = "gameicon";
		public const string PUFFY_ICON = "puffy";
	}

	#region EXPLICIT GET


	/// <summary>
	/// Per-language caches that the getters below fill lazily; null means the array has not been
	/// built for the current language.
	/// </summary>
	static string[] missYouText;
	static string[] sharingText;
	static string[] rateMeText;
	static string[] inviteFacebook;

	/// <summary>
	/// Language code seen on the previous CheckLanguage call. It starts null, so the first call
	/// counts as a change, which does no harm because the caches also start null.
	/// </summary>
	static string lastLanguage;
	/// <summary>
	/// Must run before any cache is read. When the language code differs from the one last seen,
	/// all four arrays are set to null, so each is rebuilt from TextStrings in the new language on
	/// its next use.
	/// </summary>
	static void CheckLanguage(){
		if( lastLanguage != TextStrings.Instance.LanguageCode ){
			missYouText = null;
			sharingText = null;
			rateMeText = null;
			inviteFacebook = null;
		}
		lastLanguage = TextStrings.Instance.LanguageCode;
	}

	/// <summary>
	/// Builds the ten notification texts once per language and reorders them with Shuffle. It
	/// returns the cached array itself, not a copy, so any edit a caller makes to the result
	/// persists for later calls until the language changes.
	/// </summary>
	public static string[] GetMissYouNotificationText(){
		CheckLanguage();
		if( missYouText == null ){
			missYouText = new string[]{
				TextStrings.Get( rowIds.ID_NOTI_MSG_1 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_2 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_3 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_4 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_5 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_6 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_7 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_8 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_9 ),
				TextStrings.Get( rowIds.ID_NOTI_MSG_10 ),
			};
		}
		missYouText.Shuffle ();
		return missYouText;
	}

	/// <summary>
	/// The fifteen share texts are formatted with GAME_NAME when the cache is built, so the name
	/// stays in them until the language changes; one of them is returned at random.
	/// </summary>
	public static string GetSharingTextWithoutLink(){
		CheckLanguage();
		if( sharingText == null ){
			sharingText = new string[]{
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_1, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_2, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_3, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_4, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_5, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_6, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_7, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_8, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_9, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_10, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_11, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_12, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_13, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_14, GAME_NAME ),
				TextStrings.GetFmt( rowIds.ID_SHARE_TEXT_15, GAME_NAME ),
			};
		}

		return WelrinorRandom.pickRandom(sharingText);
	}

	/// <summary>
	/// Makes the same pick as GetSharingTextWithoutLink, then appends one space and GAME_LINK.
	/// </summary>
	public static string GetSharingText(){
		return GetSharingTextWithoutLink() + " " + GAME_LINK;
	}

	public static string RateMeDialog(){
		CheckLanguage();
		if( rateMeText == null ){
			rateMeText = new string[]{
				TextStrings.Get( rowIds.ID_RATE_TEXT_1 ),
				TextStrings.Get( rowIds.ID_RATE_TEXT_2 ),
				TextStrings.Get( rowIds.ID_RATE_TEXT_3 ),
				TextStrings.Get( rowIds.ID_RATE_TEXT_4 ),
				TextStrings.Get( rowIds.ID_RATE_TEXT_5 ),
				TextStrings.Get( rowIds.ID_RATE_TEXT_6 ),
				TextStrings.Get( rowIds.ID_RATE_TEXT_7 ),
			};
		}
		return WelrinorRandom.pickRandom(rateMeText);
	}

	/// <summary>
	/// The pool holds seven invite texts plus the play-with-friends text, eight candidates in all.
	/// </summary>
	public static string FbInviteDialog(){
		CheckLanguage();
		if( inviteFacebook == null ){
			inviteFacebook = new string[]{
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_1 ),
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_2 ),
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_3 ),
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_4 ),
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_5 ),
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_6 ),
				TextStrings.Get( rowIds.ID_INVITE_FRIENDS_TEXT_7 ),
				TextStrings.Get( rowIds.ID_PLAY_FRIENDS )
			};
		}
		return WelrinorRandom.pickRandom(inviteFacebook);
	}

	/// <summary>
	/// Not cached, and does not call CheckLanguage. A non-English language always gets the single
	/// localized boo text; English picks one of five fixed lines ending with GAME_LINK.
	/// </summary>
	public static string GetBooMessage(){
		if( !TextStrings.Instance.IsEnglish() ){
			return TextStrings.Get( rowIds.ID_BOO_TEXT );
		}
		return WelrinorRandom.pickRandom(
			string.Format( "Ha ha, I beat your score buddy! - {0}", GAME_LINK ),
			string.Format( "I am the best, you cannot beat me! - {0}", GAME_LINK ),
			string.Format( "Dare to catch me if you can? I am the king! - {0}", GAME_LINK ),
			string.Format( "You think you can beat me? - {0}", GAME_LINK ),
			string.Format( "I just beat you in this game, buddy! - {0}", GAME_LINK )
		);
	}

	public static string GetBooMessage( int level ){
		if( !TextStrings.Instance.IsEnglish() ){
			return TextStrings.GetFmt( rowIds.ID_BOO_LEVEL_TEXT, level );
		}
		return WelrinorRandom.pickRandom(
			GetBooMessage(),
			WelrinorRandom.pickRandom(
				string.Format( "Ha ha, I beat your score in level {0} - {1}", level, GAME_LINK ),
				string.Format( "Who's the boss now? I beat your score in level {0} - {1}", level, GAME_LINK ),
				string.Format( "Catch me if you can? I am leading in level {0} - {2}", level, GAME_NAME, GAME_LINK )
			)
		);
	}

	/// <summary>
	/// Follows the GetBooMessage pattern, with three English lines and the localized chasing text
	/// for other languages.
	/// </summary>
	public static string GetChasingMessage(){
		if( !TextStrings.Instance.IsEnglish() ){
			return TextStrings.Get( rowIds.ID_CHASING_TEXT );
		}
		return WelrinorRandom.pickRandom(
			string.Format( "Ha ha, I beat you score buddy - {0} !!!", GAME_LINK ),
			string.Format( "I am the best, you cannot beat me - {0}", GAME_LINK ),
			string.Format( "Dare to catch me if you can? I am the king - {0}", GAME_LINK )
		);
	}

	/// <summary>
	/// Mirrors GetBooMessage(int). A non-English language gets the localized chasing-level text
	/// formatted with the level number. English picks between a general chasing line and one of
	/// three level lines.
	/// </summary>
	public static string GetChasingMessage( int level ){
		if( !TextStrings.Instance.IsEnglish() ){
			return TextStrings.GetFmt( rowIds.ID_CHASING_LEVEL_TEXT, level );
		}
		return WelrinorRandom.pickRandom(
			GetChasingMessage(),
			WelrinorRandom.pickRandom(
				string.Format( "Ha ha, I beat your score in level {0} - {1}", level, GAME_LINK ),
				string.Format( "Who's the boss now? I beat your score in level {0} - {1}", level, GAME_LINK ),
				string.Format( "Catch me if you can? I am leading in level {0} - {2}", level, GAME_NAME, GAME_LINK )
			)
		);
	}


	#endregion

}
