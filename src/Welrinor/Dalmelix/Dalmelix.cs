/*
 * Links a cloud score and social service to Cognito identities and drives its start-up. Initialize
 * attaches the AWS Unity initializer and adds the score, social map, loader, saver and user-data
 * components to this GameObject. It also hooks Facebook login, so a valid Facebook session becomes
 * a Cognito login. Activate waits until a login and an advertising id exist, then initializes the
 * components and fires OnInitialized. After that it waits for network reachability, fires
 * OnConnected and runs a first refresh. Initialize must run before Activate, because Activate uses
 * the components Initialize creates.
 */
using System ;
using Welrinor;
using Welrinor.Dalmelix.API;
using SA.Common.Pattern ;
using System.Collections;
using Amazon;
using Amazon.CognitoIdentity;
using UnityEngine;
using Amazon.Util;
using System.Text ;
using Amazon.Lambda;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor.Dalmelix
{
	public class Dalmelix : WelrinorSingleton< Dalmelix >
	{
        [HideInInspector]
        public DalmelixScoreManager ScoreManager;
        [HideInInspector]
        public DalmelixSocialMapManager SocialMapManager;
        [HideInInspector]
        public DalmelixScoreLoader ScoreLoader;
        [HideInInspector]
        public DalmelixScoreSaver ScoreSaver;
		[HideInInspector]
		public DalmelixUserDataManager UserDataManager ;

		public bool ENABLED
		{
			get
			{
                return true;
			}
		} 

		public bool CAN_POST_SCORE
		{
			get
			{
				// Score posting is turned off only when the library setting reports an Amazon
				// Underground build.
				return !WelrinorLibSetting.IsAmazonUnderground();
			}
		} 
		
		/// <summary>
		/// Keeps the Facebook user id from the last login, so the next login can tell whether a
		/// different person signed in.
		/// </summary>
		private const string PP_KEY_FB_USER_ID = "FacebookManaager.FbUserId";
		public string IdentityPoolId { get ; private set ; }

		public string GameId
		{
			get { return DalmelixAPI.Instance.DalmelixGameId ; }
		}

		/// <summary>
		/// MinValue makes the first RefreshPause after connecting pass the ten-minute check.
		/// </summary>
		private DateTime lastRefresh = DateTime.MinValue ;

		/// <summary>
		/// Empty lambdas let these events be invoked without null checks; listeners attach with +=.
		/// </summary>
		public static Action OnInitialized = () => {} ;
		public static Action OnConnected = () => {} ;
		public static Action OnDataLoaded = () => {} ;

		public bool IsInitialized
		{
			get 
			{
				// Checks HasInstance for DalmelixLogin only; the identifiers singleton is read
				// through Instance directly.
				return WelrinorSingleton<DalmelixLogin>.HasInstance && WelrinorSingleton<DalmelixLogin>.Instance.IsLoggedIn && WelrinorSingleton<WelrinorIdentifiers>.Instance.HasAdvId ;
			}
		}

		public bool IsConnected
		{
			get 
			{
				return (IsInitialized && WelrinorSingleton<WelrinorReachability>.Instance.IsReachable) ;
			}
		}

		public string UserId
		{
			get { return WelrinorSingleton<DalmelixLogin>.Instance.CognitoId ; }
		}

		public void Initialize(string identityPool, bool enableLoggin = false)
		{
			if(!ENABLED)
				return ;

			UnityInitializer.AttachToGameObject (gameObject) ;
			IdentityPoolId = identityPool;
			if (enableLoggin)
			{
				SetAwsLogging();
			}

			ScoreManager 	 = gameObject.AddComponent<DalmelixScoreManager>();
			SocialMapManager = gameObject.AddComponent<DalmelixSocialMapManager>();
			ScoreLoader 	 = gameObject.AddComponent<DalmelixScoreLoader>();
			ScoreSaver 		 = gameObject.AddComponent<DalmelixScoreSaver>();
			UserDataManager  = gameObject.AddComponent<DalmelixUserDataManager>();

            WelrinorSingleton<WelrinorIdentifiers>.Instance.Initialize();

            // Removing before adding keeps a single subscription if Initialize runs twice. The
            // direct call covers a Facebook session that was already valid before subscribing.
            FacebookManager.OnLogin -= FbLoggedIn;
            FacebookManager.OnLogin += FbLoggedIn;
            FbLoggedIn ();
		}

		private void FbLoggedIn()
		{
            if (WelrinorSingleton<FacebookManager>.Instance.IsValidLogin)
			{
				var useSavedLogin = false ;
				// Example: stored id "A" and current id "B" give useSavedLogin true, so
				// LoginFacebook logs out the old identity first. With no stored id it stays false.
				if (ObscuredPrefs.HasKey (PP_KEY_FB_USER_ID))
				{
                    useSavedLogin = ObscuredPrefs.GetString(PP_KEY_FB_USER_ID) != WelrinorSingleton<FacebookManager>.Instance.UserId;
				}
                WelrinorSingleton<DalmelixLogin>.Instance.LoginFacebook(useSavedLogin);
                // Saved after the login call, so the next comparison is made against this user.
                ObscuredPrefs.SetString(PP_KEY_FB_USER_ID, WelrinorSingleton<FacebookManager>.Instance.UserId);

				// Registered only after a valid login, again with remove-then-add so the handler
				// is not attached twice.
				SPFacebook.OnLogOut -= FbLoggedOut;
				SPFacebook.OnLogOut += FbLoggedOut;
			}
			else
			{
				WelrinorLog.Info ("Dalmelix: Fb login is invalid");
			}
		}

		private void FbLoggedOut()
		{
			WelrinorSingleton<DalmelixLogin>.Instance.Logout () ;
		}

		public void Activate()
		{
			StartCoroutine (WaitForInitialization());
		}

		private IEnumerator WaitForInitialization()
		{
			// Polls once per frame until DalmelixLogin reports a login and an advertising id
			// exists.
			while(!IsInitialized)
			{
				yield return null ;
			}
			ScoreManager.Initialize() ;
			SocialMapManager.Initialize() ;
			UserDataManager.Initialize() ;
			OnInitialized () ;

			while(!IsConnected)
			{
				yield return null ;
			}
            WelrinorLog.Warn("Dalmelix is connected : " + WelrinorSingleton<DalmelixLogin>.Instance.CognitoId);
            OnConnected () ;
            // Waits one second after OnConnected before the first refresh.
            yield return new WaitForSeconds(1);
			RefreshPause () ;
		}

		protected override void RefreshPause ()
		{
			base.RefreshPause () ;

			// Throttles to one refresh per ten minutes. Example: after a refresh at 10:00, a pause
			// at 10:05 (5 minutes) is skipped and one at 10:11 runs.
			if (ENABLED && IsConnected && DateTime.Now.Subtract(lastRefresh).TotalMinutes > 10)
			{
				lastRefresh = DateTime.Now ;
                WelrinorLog.Info ("----Dalmelix.RefreshPause---");
                WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendCustomDimensions () ;
				SocialMapManager.Refresh() ;
				ScoreSaver.Refresh () ;
				ScoreLoader.Refresh () ;
			}
		}

		protected override void Save ()
		{
			base.Save ();
			// Also stops a pending WaitForInitialization, so Activate has to be called again to
			// reach OnInitialized and OnConnected.
			StopAllCoroutines () ;
		}

		public void UserLoggedOut()
		{
			if (ENABLED)
			{
                WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendCustomDimensions () ;
				ScoreLoader.IdentityChanged() ;
				ScoreSaver.IdentityChanged() ;
				// Resetting the timestamp lets the restarted activation refresh as soon as it
				// connects.
				lastRefresh = DateTime.MinValue ;
				Activate () ;
			}
		}

		private void SetAwsLogging()
		{
		    LoggingConfig loggingConfig = AWSConfigs.LoggingConfig;
		    loggingConfig.LogTo              = LoggingOptions.UnityLogger;
		    loggingConfig.LogResponses       = ResponseLoggingOption.Always;
		    loggingConfig.LogMetrics         = true;
		    loggingConfig.LogResponsesSizeLimit = 4096;
		    loggingConfig.LogMetricsFormat   = LogMetricsFormatOption.JSON;
		}
	}
}
