/*
 * Takes a picture of the screen. CaptureScreen waits for the end of the frame, when the frame is
 * fully drawn, reads it into a new texture and hands it to every ScreenCaptured listener.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Welrinor {
	public class WelrinorScreenshot : WelrinorSingleton<WelrinorScreenshot> {
		public event Action<Texture2D> ScreenCaptured;

		public void CaptureScreen() {
			StartCoroutine(CaptureAtEndOfFrame());
		}

		IEnumerator CaptureAtEndOfFrame() {
			yield return new WaitForEndOfFrame();
			Texture2D capture = ScreenCapture.CaptureScreenshotAsTexture();
			if (ScreenCaptured != null) {
				ScreenCaptured(capture);
			}
		}
	}
}
