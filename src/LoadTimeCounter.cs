/*
 * Measures real time between StartTime and StopTime and logs it as a warning. StopTime without an
 * earlier StartTime measures from zero, that is, from startup.
 */
using UnityEngine;
using Welrinor;

public class LoadTimeCounter : WelrinorSingletonSafe<LoadTimeCounter> {

	float start;

	public void StartTime(){
		
		Debug.LogWarning("--Start----");

		start = Time.realtimeSinceStartup;
	}

	public void StopTime(){
			
		float end = Time.realtimeSinceStartup;

		Debug.LogWarning("Time taken = " + (end - start));
	}
}
