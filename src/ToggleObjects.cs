/*
 * Mirrors this object's active state onto two lists: objects in toEnable turn on and off with it,
 * and objects in toDisable do the opposite.
 */
using UnityEngine;

public class ToggleObjects : MonoBehaviour {
	public GameObject[] toEnable;
	public GameObject[] toDisable;
	
	void OnEnable() {
		Set(true);
	}
	
	void OnDisable() {
		Set(false);
	}
	
	void Set(bool value) {
		if(toEnable != null) {
			foreach(GameObject go in toEnable) {
				if(go != null) {
					go.SetActive(value);
				}
			}
		}
		if(toDisable != null) {
			foreach(GameObject go in toDisable) {
				if(go != null) {
					// When enabling, a target with a TweenMe plays its close tween and deactivates
					// when it finishes; the callback checks for null again because the object may
					// have been destroyed by then.
					if(value && go.GetComponent<TweenMe>() != null) {
						go.GetComponent<TweenMe>().Close(delegate() {
							if(go != null)
								go.SetActive(false);
						});

					} else {
						go.SetActive(!value);
					}
				}
			}
		}
	}
}
