using UnityEngine;

[RequireComponent(typeof(WelrinorText))]
public class WelrinorTextSetter : MonoBehaviour {
	public string text;

	private WelrinorText welrinorText;
	private string preText = string.Empty;

	// Use this for initialization
	void Awake () {
		// Awake reads the current text into the field, so the inspector starts from what is shown.
		welrinorText = GetComponent<WelrinorText>();
		text = welrinorText.Get();
	}
	
	// Update is called once per frame
	void Update () {
		// Set is called only when the field changes, not on every frame.
		if(text != preText){
			welrinorText.Set(text);
			preText = text;
		}
	}
}
