/*
 * Button that, after the base click handling, loads scene index 3 asynchronously.
 */
using Welrinor;

public class MenuLevelButton : WelrinorButtonInteractable
{

    protected override void OnClick()
    {
        base.OnClick();

        WelrinorSceneManager.LoadSceneAsync(3);
    }
}
