// Stand-in for the Opencoding console (Opencoding.Console.DebugConsole): there is no on-screen
// console here, so showing or hiding it is kept as a flag and logged.
using UnityEngine;

namespace Opencoding.Console
{
	public static class DebugConsole
	{
		private static bool isVisible;

		public static bool IsVisible
		{
			get { return isVisible; }
			set
			{
				isVisible = value;
				Debug.Log("DebugConsole " + (value ? "shown" : "hidden"));
			}
		}
	}
}
