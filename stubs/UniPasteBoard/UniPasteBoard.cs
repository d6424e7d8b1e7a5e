// Stand-in for UniPasteBoard: copying to the clipboard is logged.
using UnityEngine;

public static class UniPasteBoard
{
	public static void SetClipBoardString(string text)
	{
		Debug.Log("UniPasteBoard copied: " + text);
	}
}
