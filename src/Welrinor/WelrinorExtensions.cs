/*
 * Extension methods of the Welrinor library for lists, strings, time spans and a few Unity types.
 * Outside the Welrinor namespace so that files without "using Welrinor" reach them too. RTL text:
 * the label of a right-to-left language is drawn reversed, so ValidateRTL reverses a rich-text
 * string ahead of time and its tags come out whole on the screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Welrinor;

public static class WelrinorExtensions
{
	/// <summary>
	/// "[ a, b, c ]", or "null" for a missing collection.
	/// </summary>
	public static string ToWelrinorString<T>(this IEnumerable<T> items) {
		if (items == null) {
			return "null";
		}
		StringBuilder sb = new StringBuilder("[ ");
		bool first = true;
		foreach (T item in items) {
			if (!first) {
				sb.Append(", ");
			}
			sb.Append(item);
			first = false;
		}
		sb.Append(" ]");
		return sb.ToString();
	}

	/// <summary>
	/// A countdown: "2d 05h" from a day up, "1:02:03" from an hour up, else "02:03". A negative
	/// span shows as "00:00".
	/// </summary>
	public static string ToWelrinorString(this TimeSpan span) {
		if (span.Ticks < 0) {
			span = TimeSpan.Zero;
		}
		if (span.TotalDays >= 1) {
			return string.Format("{0}d {1:00}h", (int)span.TotalDays, span.Hours);
		}
		if (span.TotalHours >= 1) {
			return string.Format("{0}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
		}
		return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
	}

	public static string ValidateRTL(this string text) {
		return TextStrings.IsRTL ? text.Reverse() : text;
	}

	public static string Reverse(this string text) {
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		char[] chars = text.ToCharArray();
		Array.Reverse(chars);
		return new string(chars);
	}

	public static string TruncateMaxLength(this string text, int maxLength) {
		if (text == null || text.Length <= maxLength) {
			return text;
		}
		return text.Substring(0, maxLength);
	}

	/// <summary>
	/// Parses an enum value by its name, ignoring case; an unknown name gives the default value.
	/// </summary>
	public static T ToEnum<T>(this string name) where T : struct {
		T value;
		if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out value)) {
			return value;
		}
		WelrinorLog.Error("Unknown " + typeof(T).Name + ": " + name);
		return default(T);
	}

	/// <summary>
	/// Four digits, "0012" for level 12, so level labels sort in order.
	/// </summary>
	public static string ToLevelString(this int level) {
		return level.ToString("0000");
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates, with UnityEngine.Random).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	/// <summary>
	/// Adds the item count times, so a weighted pick from the list favours it.
	/// </summary>
	public static void AddN<T>(this List<T> list, T item, int count) {
		for (int i = 0; i < count; i++) {
			list.Add(item);
		}
	}

	public static T pickRandom<T>(this T[] items) {
		return WelrinorRandom.pickRandom(items);
	}

	public static T pickRandom<T>(this List<T> items) {
		return WelrinorRandom.pickRandom(items);
	}

	public static string GetPath(this Transform child) {
		return WelrinorStringLib.GetPath(child);
	}

	public static Sprite ToSprite(this Texture2D texture) {
		return WelrinorUILib.SpriteFromTexture2d(texture);
	}
}
