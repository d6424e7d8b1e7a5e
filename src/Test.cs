using UnityEngine;
using Welrinor;

public class Test : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Raised to DEBUG in Awake so that the Dbg call in Start is printed.
		WelrinorLog.SetLoggingLevel(WelrinorLog.LoggingLevel.DEBUG);
	}

	void Start() {
		WelrinorLog.Dbg("hello");
	}

	public void ShowDialog() {
		WelrinorSingletonSafe<WelrinorDialog>.Instance.Show("myText", "myTitle");
	}

	public void ShowToast() {
		WelrinorSingletonSafe<WelrinorToast>.Instance.Show("myToast");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
