/*
 * Named pivots for popups, so a button can open its popup growing out of a chosen edge or corner.
 * None means "keep the prefab's pivot" to the callers that check IsNone; where a pivot is applied
 * anyway, None gives the centre.
 */
using UnityEngine;

namespace Welrinor
{
	public enum WelrinorPivot
	{
		None = 0,
		Center,
		Top,
		Bottom,
		Left,
		Right,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}

public static class WelrinorPivotExtensions
{
	public static bool IsNone(this Welrinor.WelrinorPivot pivot)
	{
		return pivot == Welrinor.WelrinorPivot.None;
	}

	/// <summary>
	/// The RectTransform pivot: (0,0) is the bottom left, (1,1) the top right.
	/// </summary>
	public static Vector2 ToVector2(this Welrinor.WelrinorPivot pivot)
	{
		switch (pivot)
		{
		case Welrinor.WelrinorPivot.Top:
			return new Vector2(0.5f, 1f);
		case Welrinor.WelrinorPivot.Bottom:
			return new Vector2(0.5f, 0f);
		case Welrinor.WelrinorPivot.Left:
			return new Vector2(0f, 0.5f);
		case Welrinor.WelrinorPivot.Right:
			return new Vector2(1f, 0.5f);
		case Welrinor.WelrinorPivot.TopLeft:
			return new Vector2(0f, 1f);
		case Welrinor.WelrinorPivot.TopRight:
			return new Vector2(1f, 1f);
		case Welrinor.WelrinorPivot.BottomLeft:
			return new Vector2(0f, 0f);
		case Welrinor.WelrinorPivot.BottomRight:
			return new Vector2(1f, 0f);
		default:
			return new Vector2(0.5f, 0.5f);
		}
	}
}
