/*
 * On click, runs the base handling and then opens the configured popup type at the set pivot if a
 * PopupCanvas exists.
 */
using Welrinor;

public class PopupTypeButton : WelrinorButtonInteractable {
	public PopupCanvas.PopupType myType;
	public WelrinorPivot pivot;
	
	override protected void OnClick() {
		base.OnClick();
		if(WelrinorSingletonSafe<PopupCanvas>.HasInstance)
			WelrinorSingletonSafe<PopupCanvas>.Instance.Show(myType, string.Empty, pivot);
	}
}
