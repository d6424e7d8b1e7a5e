/*
 * The game's levelled logger over Unity's Debug log. SetLoggingLevel picks the lowest level that is
 * written: DEBUG writes everything, WARNING only warnings and errors, ERROR only errors. Dbg and
 * Info are debug-level messages. Kept outside the Welrinor namespace, since files without
 * "using Welrinor" log through it too.
 */
using System;
using UnityEngine;

public static class WelrinorLog
{
	public enum LoggingLevel { DEBUG, WARNING, ERROR }

	private static LoggingLevel level = LoggingLevel.DEBUG;

	public static void SetLoggingLevel(LoggingLevel newLevel) {
		level = newLevel;
	}

	public static void Dbg(string message) {
		if (level <= LoggingLevel.DEBUG) {
			Debug.Log(message);
		}
	}

	public static void Info(string message) {
		if (level <= LoggingLevel.DEBUG) {
			Debug.Log(message);
		}
	}

	public static void Warn(string message) {
		if (level <= LoggingLevel.WARNING) {
			Debug.LogWarning(message);
		}
	}

	/// <summary>
	/// Errors are always written; the context object, when given, is passed on to Unity's log.
	/// </summary>
	public static void Error(string message, UnityEngine.Object context = null) {
		Debug.LogError(message, context);
	}

	public static void Exception(Exception e, UnityEngine.Object context = null) {
		Debug.LogException(e, context);
	}
}
