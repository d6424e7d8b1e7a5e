/*
 * When enabled, a positive integer already in the text counts up from zero to that value over two
 * to four seconds.
 */
using UnityEngine;

public class TweenNumber : WelrinorText {
	void OnEnable() {
		int target = 0;
        if (int.TryParse(Get(), out target) && target > 0) {
            LeanTween.value(gameObject, 
            delegate(float val) {				
				Set(((int)val).ToString());
			}, 0, target,
            GetTweenTime(target));
        }
	}

	private float GetTweenTime (int value) {
		// value / 7000 clamped to between 2 and 4 seconds: 21000 gives 3 seconds, and anything up
		// to 14000 gives 2 seconds.
		return Mathf.Min(4, Mathf.Max(2, value / 7000.0f));
	}
}
