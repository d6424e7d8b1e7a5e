/*
 * Draws an on-screen Test button that toggles the debug console.
 */
using UnityEngine;
using Opencoding.Console;
public class DebugConsoleManager : MonoBehaviour
{
	void Start ()
	{
		
	}
	void OnGUI ()
	{
		// Placed at the left edge, halfway down the screen, 80 by 50 pixels.
		if (GUI.Button (new Rect (0, Screen.height / 2, 80, 50), "Test")) {
			DebugConsole.IsVisible = !DebugConsole.IsVisible;
		}
	}
}
