// Stand-in plumbing shared by the Stan's Assets stand-ins (not part of the real package): the settings
// that answer for the user (STUB_USER = "id:name" signs in; unset fails sign-in; STUB_DIALOG_BUTTON
// names the button a native dialog answers with; unset = the negative button), and delivery of answers
// on later frames through a hidden runner object, which also holds the stand-ins' state (so a fresh
// engine state, with every object destroyed, starts them afresh).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common
{
	internal static class StandIn
	{
		/// <summary>The signed-in user's id and name from STUB_USER ("id:name" or "id"); false when unset.</summary>
		public static bool TryGetUser(out string id, out string name)
		{
			string value = Environment.GetEnvironmentVariable("STUB_USER");
			id = name = null;
			if (string.IsNullOrEmpty(value))
				return false;
			int colon = value.IndexOf(':');
			id = colon < 0 ? value : value.Substring(0, colon);
			name = colon < 0 ? value : value.Substring(colon + 1);
			return id.Length > 0;
		}

		/// <summary>True when STUB_DIALOG_BUTTON names the positive button ("yes", "ok", "rate", "right"
		/// or its exact label); unset or anything else is the negative answer.</summary>
		public static bool DialogAnswersPositive(string positiveLabel)
		{
			string value = Environment.GetEnvironmentVariable("STUB_DIALOG_BUTTON");
			if (string.IsNullOrEmpty(value))
				return false;
			value = value.Trim();
			if (positiveLabel != null && value == positiveLabel)
				return true;
			switch (value.ToLowerInvariant())
			{
				case "yes": case "ok": case "rate": case "right": case "positive":
					return true;
			}
			return false;
		}

		static Runner runner;

		static Runner Current
		{
			get
			{
				if (runner == null)
				{
					var go = new GameObject("StansAssetsStandIn");
					go.hideFlags = HideFlags.HideInHierarchy;
					UnityEngine.Object.DontDestroyOnLoad(go);
					runner = go.AddComponent<Runner>();
				}
				return runner;
			}
		}

		/// <summary>The stand-in state of type T, kept on the runner object.</summary>
		public static T Get<T>() where T : new()
		{
			object state;
			if (!Current.state.TryGetValue(typeof(T), out state))
				Current.state[typeof(T)] = state = new T();
			return (T)state;
		}

		/// <summary>Runs the action on a later frame (after the given real seconds, at least one frame).</summary>
		public static void Later(float seconds, Action action)
		{
			Current.StartCoroutine(Run(seconds, action));
		}

		public static void Later(Action action)
		{
			Later(0f, action);
		}

		static IEnumerator Run(float seconds, Action action)
		{
			yield return null;
			if (seconds > 0f)
				yield return new WaitForSecondsRealtime(seconds);
			action();
		}

		internal class Runner : MonoBehaviour
		{
			internal readonly Dictionary<Type, object> state = new Dictionary<Type, object>();
		}
	}
}
