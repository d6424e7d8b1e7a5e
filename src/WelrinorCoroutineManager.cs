/*
 * Starts and stops coroutines on the WelrinorSingleton instance, so code without its own component
 * can run them. The static StartCo and StopCo forward to the instance; they return null or false
 * when HasInstance is false, and StopCo also returns false for a null handle. When the app quits,
 * all running coroutines are stopped.
 */
using UnityEngine;
using System.Collections;
using Welrinor;

/// <summary>
/// Welrinor coroutine manager.
/// DEPPRECATED!!!
/// </summary>
[System.Obsolete("Not using as of now")]
public class WelrinorCoroutineManager: WelrinorSingleton<WelrinorCoroutineManager> {

    public WelrinorCoroutineManager() { }

	public void Initialize(){}

	protected override void AppIsQuiting(){
		base.AppIsQuiting ();
		StopAllCoroutines ();
	}

	public static Coroutine StartCo( IEnumerator co ){
		if( HasInstance ){
			return Instance._StartCo( co );
		}
		return null;
	}

	public static bool StopCo( Coroutine co ){
		if( HasInstance ){
			return Instance._StopCo( co );
		}
		return false;
	}

	private Coroutine _StartCo( IEnumerator co ){
		return StartCoroutine (co);
	}
	private bool _StopCo( Coroutine co ){
		if (co != null) {
			StopCoroutine (co);
			return true;
		} else {
			return false;
		}
	}
}
