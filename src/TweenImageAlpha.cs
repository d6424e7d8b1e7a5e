/*
 * Each time it is enabled, the image becomes opaque black and its renderer alpha fades to zero
 * over three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(UnityEngine.UI.Image))]
public class TweenImageAlpha : MonoBehaviour {
	private Image img;

	void Awake() {
		img = GetComponent<Image>();
	}

	void OnEnable() {
		img.color = new Color( 0, 0, 0, 255); 
		img.canvasRenderer.SetAlpha (1f);
		img.CrossFadeAlpha (0f, 3f, false);
	}

	void Update () {

	}
}
