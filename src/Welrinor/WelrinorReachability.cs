/*
 * Network status from Unity's Application.internetReachability. While the instance lives it
 * watches the status each frame and raises the static InternetAvailable once every time the
 * network comes back, so waiting callers (billing, Facebook login) can retry.
 */
using System;
using UnityEngine;

namespace Welrinor {
	public class WelrinorReachability : WelrinorSingleton<WelrinorReachability> {
		public static Action InternetAvailable = () => { };

		private bool wasReachable = true;

		public bool IsReachable {
			get {
				return Application.internetReachability != NetworkReachability.NotReachable;
			}
		}

		public bool IsOffline {
			get {
				return !IsReachable;
			}
		}

		void Update() {
			bool reachable = IsReachable;
			if (reachable && !wasReachable && InternetAvailable != null) {
				WelrinorLog.Info("WelrinorReachability: internet is available again");
				InternetAvailable();
			}
			wasReachable = reachable;
		}
	}
}
