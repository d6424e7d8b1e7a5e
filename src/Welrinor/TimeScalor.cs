/*
 * Pauses game time while remembering the previous time scales on a stack, so nested pauses unwind
 * in reverse order.
 */
using UnityEngine;
using System.Collections;

namespace Welrinor {
	public class TimeScalor : WelrinorSingleton<TimeScalor> {

		Stack prevTime = new Stack();

		public bool IsPaused {
			get {
				return prevTime.Count > 0;
			}
		}

		public void StopTime() {
			prevTime.Push(Time.timeScale);
			Time.timeScale = 0;
		}

		public void StartTime() {
			// From a time scale of 0.5, two StopTime calls push 0.5 and then 0. StartTime then
			// restores 0, and a second call restores 0.5. With an empty stack it resets the scale
			// to 1.
			if (prevTime.Count > 0) {
				Time.timeScale = (float)prevTime.Pop();
			} else {
				Time.timeScale = 1;
			}
		}
	}
}
