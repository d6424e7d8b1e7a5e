/*
 * Sizes and lifts this map icon by Facebook login state: 0.27 scale at 0.24 height when logged in,
 * 0.34 at 0.4 otherwise. It rechecks on enable and on each login event. Awake removes the handler
 * before adding it so it is subscribed once, and OnDestroy unsubscribes.
 */
using Welrinor;
using UnityEngine;
public class SetMapIconScale : MonoBehaviour {
	const float FB_OFFSET = 0.24f;
	const float NON_FB_OFFSET = 0.4f;
	const float FB_SCALE = 0.27f;
	const float NON_FB_SCALE = 0.34f;
	void OnEnable(){
		Check();
	}
	void Awake(){
		FacebookManager.OnLogin -= Check;
		FacebookManager.OnLogin += Check;
	}
	void OnDestroy(){
		FacebookManager.OnLogin -= Check;
	}
	void Check(){
		transform.localScale = (WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn ?
			FB_SCALE : NON_FB_SCALE) * Vector3.one;    
		transform.localPosition = new Vector3(0,WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn ?
			FB_OFFSET : NON_FB_OFFSET,0);
	}
}
