// Stand-in for LeanTween's LTBezierPath: cubic Bezier segments given as groups of four points in
// LeanTween's order (start, second control, first control, end); each segment takes an equal share
// of the tween.
using UnityEngine;

public class LTBezierPath
{
	private readonly Vector3[] pts;

	public LTBezierPath(Vector3[] pts)
	{
		this.pts = pts;
	}

	internal Vector3 Point(float ratio)
	{
		int segments = pts.Length / 4;
		if (segments == 0)
			return pts.Length > 0 ? pts[pts.Length - 1] : Vector3.zero;
		float scaled = Mathf.Clamp01(ratio) * segments;
		int i = Mathf.Min((int)scaled, segments - 1);
		float t = scaled - i, u = 1f - t;
		Vector3 p0 = pts[4 * i], c2 = pts[4 * i + 1], c1 = pts[4 * i + 2], p1 = pts[4 * i + 3];
		return p0 * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + p1 * (t * t * t);
	}
}
