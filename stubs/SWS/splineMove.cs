// Stand-in for Simple Waypoint System (SWS): a mover that walks its object through the waypoints of
// its PathManager at speed units per second (straight between waypoints), backwards when reverse is
// set, invoking the UnityEvent set for each waypoint as it reaches it. At the end it stops, or starts
// over with loopType loop.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints = new Transform[0];
	}

	public class splineMove : MonoBehaviour
	{
		public enum LoopType { none, loop }

		public PathManager pathContainer;
		public float speed = 5f;
		public bool reverse;
		public LoopType loopType = LoopType.none;
		// events[i] is invoked on reaching waypoint i of the path.
		public List<UnityEvent> events = new List<UnityEvent>();

		private bool moving, paused;
		private int next;
		private float resumeAt = -1f;

		// Starts from the first waypoint (the last one when reverse is set).
		public void StartMove()
		{
			if (pathContainer == null || pathContainer.waypoints.Length == 0)
				return;
			moving = true;
			paused = false;
			next = 0;
			transform.position = Waypoint(0).position;
			Reached(0);
		}

		// Holds the mover; for 0 seconds it stays until Resume.
		public void Pause(float seconds = 0f)
		{
			paused = true;
			resumeAt = seconds > 0f ? Time.time + seconds : -1f;
		}

		public void Resume()
		{
			paused = false;
		}

		private void Update()
		{
			if (paused && resumeAt >= 0f && Time.time >= resumeAt)
				paused = false;
			if (!moving || paused)
				return;
			float step = speed * Time.deltaTime;
			// Each waypoint is reached at most once a frame, even when waypoints coincide.
			for (int left = pathContainer.waypoints.Length; moving && !paused && step > 0f && left > 0; left--)
			{
				Vector3 target = Waypoint(next).position;
				Vector3 toTarget = target - transform.position;
				float distance = toTarget.magnitude;
				if (distance > step)
				{
					transform.position += toTarget * (step / distance);
					return;
				}
				transform.position = target;
				step -= distance;
				Reached(next);
			}
		}

		private Transform Waypoint(int index)
		{
			Transform[] points = pathContainer.waypoints;
			return points[reverse ? points.Length - 1 - index : index];
		}

		private void Reached(int index)
		{
			int count = pathContainer.waypoints.Length;
			next = index + 1;
			if (next >= count)
			{
				if (loopType == LoopType.loop)
					next = 0;
				else
					moving = false;
			}
			int waypoint = reverse ? count - 1 - index : index;
			if (waypoint < events.Count && events[waypoint] != null)
				events[waypoint].Invoke();
		}
	}
}
