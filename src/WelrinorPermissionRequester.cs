/*
 * Answers every permission check with false. RequestExtPermForPerf does nothing, and
 * RequestExtPermForPhoto just invokes the callback that it is given.
 */
using System;
using Facebook.Unity;
using Welrinor;

public class WelrinorPermissionRequester : Welrinor.WelrinorSingleton<WelrinorPermissionRequester>
{
    public bool HasExtPermission()
    {
        return false;

    }

    public bool CanPromptForExtPermission(bool photoShareMode)
    {
        return false;
    }

    public void RequestExtPermForPerf()
    {

    }

    public void RequestExtPermForPhoto(Action onCallback)
    {
        // The callback runs synchronously before the method returns.
        if (onCallback != null)
            onCallback();
    }
}
