/*
 * Aims the cannon toward a point within a fixed arc and, on request, swings it back upright after
 * an optional delay.
 */
using UnityEngine;

public class Canon : MonoBehaviour
{
	private bool isResting = false;
	private bool inDelay = false;
	private float startTime;
	private float delayDuration;

	private Vector3 ResetAngle => Quaternion.AngleAxis (0, Vector3.forward).eulerAngles;

	void Start ()
	{
	}
	
	void Update ()
	{
		if (isResting) {
			if (inDelay) {
				// Once delay seconds have passed, the clock restarts for the return swing.
				var _progress = Mathf.Min (Time.time - startTime, delayDuration);
				if (_progress == delayDuration) {
					startTime = Time.time;
					inDelay = false;
				}
			} else {
				var _progress = Mathf.Min (Time.time - startTime, 0.25f);
				// The lerp factor is the seconds elapsed, growing each frame up to 0.25, after
				// which the angle snaps to zero on every frame.
				transform.up = Vector3.Lerp (transform.up, Vector3.up, _progress);
				if (_progress == 0.25f) {
                    transform.localEulerAngles = ResetAngle;
				}
			}
		}
	}

	public void RotateCanon (Vector3 pos, bool ifDownTouch = false)
	{
		isResting = false;
		var _pos = pos;
		if (ifDownTouch) {
			// Mirrors the aim point across x = 0 in world space.
			_pos.x *= -1;
		}
		var _targetPosition = _pos - transform.position;
		// The angle is clamped to 32–142 degrees and shifted by -90, so straight up gives 0 and a
		// point far to the right gives 32 - 90 = -58.
		var _angle = Mathf.Atan2 (_targetPosition.y, _targetPosition.x) * Mathf.Rad2Deg;
		float clampAngle = Mathf.Clamp (_angle, 32f, 142f);
        transform.rotation = Quaternion.AngleAxis(clampAngle - 90f, Vector3.forward);
	}

	public void ResetCanon (float delay = 0)
	{
		delayDuration = delay;
		startTime = Time.time;
		inDelay = true;
		isResting = true;
	}
}
