/*
 * Highlights one overlay button. Show puts cutoutMaterial on this object's Image and, unless the
 * item is NONE, wires and activates overlayButton, places the pointing hand, turns off the dark
 * background button and starts the animation. Reset undoes these steps and clears the material.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayButtonController : MonoBehaviour 
{
	[SerializeField]
	private Button darkBGOverlay;

	[SerializeField]
	private Material cutoutMaterial;

	[SerializeField]
	private Welrinor.WelrinorButtonInteractable overlayButton;

	[SerializeField]
	private Vector2[] minVal;
	
	[SerializeField]
	private Vector2[] maxVal;

	[SerializeField]
	private Vector2 tillingMinVal;
	
	[SerializeField]
	private Vector2 tillingMaxVal;

	[SerializeField]
	private Vector2[] offsetMinVal;
	
	[SerializeField]
	private Vector2[] offsetMaxVal;

	[SerializeField]
	private GameObject pointingHand;

	[SerializeField]
	private Animation anim;

	
	public float threshold = 0.74f;

	public enum OverlayItem 
	{
		NONE,
		FREE_TREASURE,
		SPIN_WHEEL
	};
	
	private void ResetValues(OverlayItem overlayItem, System.Action onClick)
	{
		// The handler runs the caller's action and then darkBGOverlay's own click event, so the
		// background's click behaviour still happens after the overlay is pressed.
		overlayButton.AddOnClick(() => 
		                         {
			onClick.Invoke();
			darkBGOverlay.onClick.Invoke();
		});

		overlayButton.gameObject.SetActive(true);
		// SPIN_WHEEL gets a fixed hand position tilted -125 degrees. Every other item puts the
		// hand 350 right of and 650 below the button, tilted -235 degrees.
		pointingHand.gameObject.transform.localPosition = overlayItem == OverlayItem.SPIN_WHEEL ? new Vector3(-350, -700, 0) : new Vector3(overlayButton.transform.localPosition.x + 350, overlayButton.transform.localPosition.y - 650, 0);
		pointingHand.gameObject.transform.rotation = overlayItem == OverlayItem.SPIN_WHEEL ? Quaternion.Euler(0, 0, -125) : Quaternion.Euler(0, 0, -235);
		pointingHand.gameObject.SetActive(true);
		// A disabled Button ignores clicks, so the dark background stops reacting on its own while
		// the overlay button is shown.
		darkBGOverlay.enabled = false;
		anim.enabled = true;
	}

	public void Reset()
	{
		overlayButton.GetComponent<Button>().onClick.RemoveAllListeners();
		overlayButton.gameObject.SetActive(false);
		pointingHand.gameObject.SetActive(false);
		darkBGOverlay.enabled = true;
		GetComponent<Image>().material = null;
		
	}
	
	public void Show(OverlayButtonController.OverlayItem overlayItem, System.Action onClick)
	{
		GetComponent<Image>().material = cutoutMaterial;

		if (overlayItem == OverlayButtonController.OverlayItem.NONE) { return; }
		ResetValues(overlayItem, onClick);
	}
}
