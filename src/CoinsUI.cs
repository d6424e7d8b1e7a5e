/*
 * Shows a coin value in the first child Text, formatted by WelrinorStringLib.getNumberString.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class CoinsUI : MonoBehaviour
{
	UnityEngine.UI.Text text;

	public void Set(int value)
	{
		if (text != null)
			text.text = WelrinorStringLib.getNumberString(value);
	}

	private void Awake()
	{
		text = GetComponentInChildren<Text>();
	}
}
