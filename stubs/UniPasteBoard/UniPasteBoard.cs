// Stand-in for UniPasteBoard: the clipboard is kept in memory (GetClipBoardString reads it back).
using UnityEngine;

public static class UniPasteBoard
{
	private static string clipBoard = string.Empty;

	public static void SetClipBoardString(string text)
	{
		clipBoard = text;
		Debug.Log("UniPasteBoard copied: " + text);
	}

	public static string GetClipBoardString()
	{
		return clipBoard;
	}
}
