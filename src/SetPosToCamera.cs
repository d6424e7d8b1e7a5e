/*
 * On enable, copies the main camera's local y into this object's local position, keeping its own x
 * and z.
 */
using UnityEngine;
using Welrinor;

public class SetPosToCamera : MonoBehaviour {
	void OnEnable () {
		FollowY(Camera.main.transform);
	}

	void FollowY(Transform dest)
	{
		transform.localPosition = new Vector3(transform.localPosition.x,dest.localPosition.y,transform.localPosition.z);
	}
}
