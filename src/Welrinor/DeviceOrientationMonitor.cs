/*
 * Polls the screen size every frame and classifies it as landscape when width exceeds height,
 * otherwise as portrait, so a square screen counts as portrait. OrientationChanged fires once in
 * Awake with NONE and afterwards only when the classification changes.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace Welrinor{
	public class DeviceOrientationMonitor:WelrinorSingleton<DeviceOrientationMonitor>{
		public enum Orientation{
			NONE,
			LANDSCAPE,
			PORTRAIT
		}
		public Orientation orientation;

		/// <summary>
		/// Starts as an empty delegate, so Invoke has a target even with no subscribers.
		/// </summary>
		public Action OrientationChanged = delegate {};

		void Awake(){
			base.Awake ();

			orientation = DeviceOrientationMonitor.Orientation.NONE;
			OrientationChanged.Invoke ();
		}

		void SetOrientation(Orientation currentOrientation){
			if (orientation != currentOrientation) {
				orientation = currentOrientation;
				OrientationChanged.Invoke ();
			}
		}

		void Update(){

			if (Screen.width > Screen.height) {
				SetOrientation (Orientation.LANDSCAPE);
			} else {
				SetOrientation (Orientation.PORTRAIT);
			}
		}
	}
}
