using UnityEngine;

/// <summary>
/// The UI twin of TweenMeNonUI, with the same show and close API and effects, for panels and
/// other UI objects. The scale effect is the same; the alpha effect fades the whole object
/// through its CanvasGroup, which is added when the object has none.
/// </summary>
public class TweenMe : TweenMeNonUI {

	private CanvasGroup myGroup;

	protected override void SetMyAlpha(float alpha) {
		if (myGroup == null) {
			myGroup = GetComponent<CanvasGroup>();
		}
		if (myGroup == null) {
			myGroup = gameObject.AddComponent<CanvasGroup>();
		}
		myGroup.alpha = alpha;
	}
}
