/*
 * On enable, sets this object's local y from the screen's height-to-width ratio, interpolating
 * between the iPad and iPhone offsets.
 */
using UnityEngine;
using Welrinor;

public class SetSquirrelPositionOffset : MonoBehaviour {
	
	public const float ipad = 1.333333f;
	public const float iphone = 1.666667f;

	public float IPAD_DES = -0.28f;
	public float IPHONE_DES = -0.5f;

	void OnEnable () {
		var res = (float)Screen.height/(float)Screen.width;
		res = Mathf.Clamp(res,ipad,iphone);
		// A ratio of 1.5 gives (1.5 - 1.333) / 0.333 = 0.5, so the offset is midway at -0.39;
		// ratios outside the range clamp to one end.
		var myLerp = (res - ipad) / (iphone - ipad);
		var offset = Mathf.Lerp(IPAD_DES,IPHONE_DES,myLerp);
		transform.localPosition = new Vector3(transform.localPosition.x, offset, transform.localPosition.z);
	}
}
