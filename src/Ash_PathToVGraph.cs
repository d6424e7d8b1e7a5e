/*
 * Makes particle systems fly each particle along a polyline of waypoints at a constant speed.
 * StartFollowingPath stores the waypoints and rebuilds x, y and z velocity curves from them. It
 * writes those curves into every system's velocity-over-lifetime module, then keeps this object on
 * a moving transform for a set time. Each segment becomes a flat step holding its unit direction,
 * lasting its share of the total length, so speed times step duration covers that segment.
 */
using UnityEngine;
using System.Collections;
using Welrinor;

public class Ash_PathToVGraph : WelrinorSingletonScene<Ash_PathToVGraph> {

	[SerializeField]
	private AnimationCurve x;
	[SerializeField]
	private AnimationCurve y;
	[SerializeField]
	private AnimationCurve z;
	[SerializeField]
	private GameObject setActive;
	[SerializeField]
	private float xScale;
	[SerializeField]
	private float yScale;
	[SerializeField]
	private float zScale;
	private Keyframe[] kx, ky, kz;

	public ParticleSystem[] particleSys;

	[SerializeField]
	private float travelSpeed = 1f;

	[SerializeField]
	private float timeTaken = 1f;
	[SerializeField]
	private float totalDisctance = 9f;
	public Vector3 maxVal = Vector3.one;
	[SerializeField]
	private Vector3[] wayPoints = new Vector3[]{};




	int Dir (float n)
	{
		return n<0f?-1:n>0f?1:0;
	}
	public void StartFollowingPath(Vector3[] path, Transform t, float sec)
	{
		wayPoints = path;
		UpdateParticleSystem ();
		StartCoroutine (FollowTransform (t, sec));
	}
	/// <summary>
	/// Shows the first child, copies t's position every frame until sec runs out or t is destroyed,
	/// then hides the child; at least one child is required.
	/// </summary>
	private IEnumerator FollowTransform(Transform t, float sec)
	{
		transform.GetChild (0)	.gameObject.SetActive (true);
		while (t != null && sec > 0f) {
			transform.position = t.position;
			sec -= Time.deltaTime;
			yield return null;
		}
		transform.GetChild (0).gameObject.SetActive (false);
	}
		
	public void UpdateParticleSystem(){
		// There are two keys per segment plus a zero key at time 0, so at least one waypoint is
		// needed; with exactly one, only the zero key exists.
		kx = new Keyframe[(wayPoints.Length*2)-1];
		ky = new Keyframe[(wayPoints.Length*2)-1];
		kz = new Keyframe[(wayPoints.Length*2)-1];

		totalDisctance = 0;
		for (int i = 1; i < wayPoints.Length; i++) {
			totalDisctance += Vector3.Distance (wayPoints [i - 1], wayPoints [i]);
		}
		timeTaken = totalDisctance / travelSpeed;
		kx [0].value = 0;
		kz [0].value = 0;
		ky [0].value = 0;
		kx [0].time = 0;
		ky [0].time = 0;
		kz [0].time = 0;
		// Curve time is a fraction of lifetime: for (0,0,0),(3,0,0),(3,4,0) the total is 7, so x
		// steps to 1 until 3/7 and then to 0, while y is 0 until 3/7 and then 1 until 1.
		for (int i = 1; i < wayPoints.Length; i++) {
			int chart = (i * 2) - 1;
			var m = wayPoints[i] - wayPoints[i - 1];
			var distance = m.magnitude;
			m.Normalize ();
			kx [chart].value = m.x;
			kx [chart].time = kx[chart-1].time + float.Epsilon;
			kx [chart + 1].value = kx[chart].value;
			kx [chart + 1].time = kx [chart].time + distance / totalDisctance;
			maxVal.x = Mathf.Max (maxVal.x, kx [chart].value);

			ky [chart].value = m.y;
			ky [chart].time = ky[chart-1].time+ float.Epsilon;
			ky [chart + 1].value = ky[chart].value;
			ky [chart + 1].time = ky [chart].time + distance / totalDisctance;
			maxVal.y = Mathf.Max (maxVal.y, ky [chart].value);

			kz [chart].value = m.z;
			kz [chart].time = kz[chart-1].time+ float.Epsilon;
			kz [chart + 1].value = kz[chart].value;
			kz [chart + 1].time = kz [chart].time + distance / totalDisctance;
			maxVal.z = Mathf.Max (maxVal.z, kz [chart].value);

		}

		x.keys = kx;
		y.keys = ky;
		z.keys = kz;
		for (int i = 0; i < particleSys.Length; i++) {
			particleSys [i].startLifetime = timeTaken;
			var velLife = particleSys [i].velocityOverLifetime;
			var xVel = velLife.x;
			var yVel = velLife.y;
			var zVel = velLife.z;
			xVel.curve = x;
			xVel.curveMultiplier = travelSpeed;
			yVel.curve = y;
			yVel.curveMultiplier = travelSpeed;
			zVel.curve = z;
			zVel.curveMultiplier = travelSpeed;
			// MinMaxCurve is a struct, so the edited copies must be assigned back for the module
			// to use them.
			velLife.x = xVel;
			velLife.y = yVel;
			velLife.z = zVel;
		}
	}
}
