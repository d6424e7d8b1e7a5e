/*
 * Keeps the player's preference flags in one persistent singleton and stores them as a JSON string
 * in PlayerPrefs. Initialize must run first: it creates the defaults and then replaces them with
 * the saved copy if one exists. The inherited pause and quit hooks call Save, which writes the
 * current flags back under the same key, so changes are persisted only when the app pauses or
 * quits.
 */
using UnityEngine;
using Welrinor;

namespace Welrinor
{
	public class WelrinorSetting : WelrinorSingleton<WelrinorSetting>
	{
		private const string PP_KEY = "WelrinorSetting"; 

		/// <summary>
		/// False before Initialize has run or once the app is quitting, so callers can check it
		/// instead of touching userSetting on a missing instance.
		/// </summary>
		public static bool HasUserSetting {
			get {
				return HasInstance && Instance.userSetting != null;
			}
		}
						
		public UserSetting userSetting { get; private set; }

		public void Initialize() {
			userSetting = new UserSetting();
			ReadSetting();
		}
		
		protected override void Save ()
		{
			base.Save ();
			SaveSetting ();
		}

		private void ReadSetting() {
			string savedSetupString = PlayerPrefs.GetString(PP_KEY, string.Empty);
			// An empty or missing entry keeps the defaults just created in Initialize.
			if (!string.IsNullOrEmpty(savedSetupString)) {
				userSetting = WelrinorJsonConvert.Deserialize<UserSetting>(savedSetupString, new UserSetting());
				// A null result from deserializing is logged and replaced with fresh defaults, so
				// userSetting is never left null after Initialize.
				if (userSetting == null) {
					WelrinorLog.Error("User Setting is null");
					userSetting = new UserSetting();
				}
				WelrinorLog.Dbg("ReadSetting Setting = " + userSetting);
			}
		}

		private void SaveSetting() {
			if (userSetting != null) {
				string serialized = WelrinorJsonConvert.Serialize(userSetting);
				PlayerPrefs.SetString(PP_KEY, serialized);
				WelrinorLog.Dbg("Saving Setting = " + userSetting);
			}
		}


		////////////////////////////////////////////////////////////////////// 
		//////// CLASSES - Data Classes
		////////////////////////////////////////////////////////////////////// 
		public class UserSetting {
			/// <summary>
			/// First-run defaults: every flag is on except recordingOn.
			/// </summary>
			public UserSetting() {
				animationOn = true;
				musicOn = true;
				soundOn = true;
				notificationOn = true;
				lifeNotificationOn = true;
				spinNotificationOn = true;
				animalOn = true;
				recordingOn = false;
				rewardedPreRoll = true;
			}

			public bool animationOn { get; set; }
			public bool musicOn { get; set; }
			public bool soundOn { get; set; }
			public bool notificationOn { get; set; }
			public bool lifeNotificationOn { get; set; }
			public bool spinNotificationOn { get; set; }
			public bool animalOn { get; set; }
			public bool recordingOn { get; set; }
			public bool rewardedPreRoll { get; set; }

			public override string ToString ()
			{
				return string.Format ("[UserSetting: animationOn={0}, musicOn={1}, soundOn={2}, notificationOn={3}, lifeNotificationOn={4}, spinNotificationOn={5}, animalOn={6}, recordingOn={7}, rewardedPreRoll={8}]", animationOn, musicOn, soundOn, notificationOn, lifeNotificationOn, spinNotificationOn, animalOn, recordingOn, rewardedPreRoll);
			}
		}
	}
}
