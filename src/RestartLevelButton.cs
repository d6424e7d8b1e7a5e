/*
 * On click, calls QuitAndRestartGameUsingLife on the scene's GameSceneController when one exists,
 * and otherwise does nothing beyond the base handling.
 */
using Welrinor;
using UnityEngine;

public class RestartLevelButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        if (WelrinorSingletonScene<GameSceneController>.HasInstance)
        {
            WelrinorSingletonScene<GameSceneController>.Instance.QuitAndRestartGameUsingLife();
        }
    }
}
