/*
 * Which store this build is made for. The store is chosen when building, by the scripting define
 * symbols AMAZON (Amazon Appstore) and AMAZON_UNDERGROUND (its Underground variant, which implies
 * AMAZON); a build with neither is the Google Play build. The Runtime forms also require that the
 * running device is an Amazon (Fire) Android device.
 */
using UnityEngine;

namespace Welrinor {
	public static class WelrinorLibSetting {
		public static bool IsAmazon() {
#if AMAZON || AMAZON_UNDERGROUND
			return true;
#else
			return false;
#endif
		}

		public static bool IsAmazonUnderground() {
#if AMAZON_UNDERGROUND
			return true;
#else
			return false;
#endif
		}

		public static bool IsAmazonRuntime() {
			return IsAmazon() && Application.platform == RuntimePlatform.Android
				&& SystemInfo.deviceModel != null && SystemInfo.deviceModel.StartsWith("Amazon");
		}

		public static bool IsAmazonUndergroundRuntime() {
			return IsAmazonUnderground() && IsAmazonRuntime();
		}
	}
}
