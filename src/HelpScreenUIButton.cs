/*
 * A button that opens the help screen on its configured tab.
 */
using Welrinor;
using UnityEngine;

public class HelpScreenUIButton : WelrinorButtonInteractable
{
	public HelpScreenUI.TabType tab;
	protected override void OnClick ()
	{
		// The base click handling runs before the screen is opened.
		base.OnClick();
		
		WelrinorSingletonSafe<HelpScreenUI>.Instance.Show(tab);
	}
}
