/*
 * The game's side of Twitter (Stan's Assets SPTwitter). Initialize starts the SDK, so the device
 * registration can report a signed-in Twitter user. Post signs the player in first when needed,
 * posts the status and reports whether it went out.
 */
using System;
using Welrinor;

public class TwitterManager : WelrinorSingleton<TwitterManager>
{
    private Action<bool> postDone;
    private string pendingStatus;

    public void Initialize()
    {
        SPTwitter.Instance.Init();
    }

    public void Post(string status, Action<bool> done)
    {
        postDone = done;
        if (SPTwitter.Instance.IsAuthed)
        {
            PostNow(status);
            return;
        }
        pendingStatus = status;
        SPTwitter.OnAuthCompleteAction -= OnAuth;
        SPTwitter.OnAuthCompleteAction += OnAuth;
        SPTwitter.Instance.AuthenticateUser();
    }

    void OnAuth(TWResult result)
    {
        SPTwitter.OnAuthCompleteAction -= OnAuth;
        if (result.IsSucceeded && SPTwitter.Instance.IsAuthed)
        {
            PostNow(pendingStatus);
        }
        else
        {
            WelrinorLog.Warn("TwitterManager: sign-in failed");
            Finish(false);
        }
    }

    void PostNow(string status)
    {
        SPTwitter.OnPostingCompleteAction -= OnPosted;
        SPTwitter.OnPostingCompleteAction += OnPosted;
        SPTwitter.Instance.Post(status);
    }

    void OnPosted(TWResult result)
    {
        SPTwitter.OnPostingCompleteAction -= OnPosted;
        Finish(result.IsSucceeded);
    }

    void Finish(bool success)
    {
        Action<bool> done = postDone;
        postDone = null;
        if (done != null)
        {
            done(success);
        }
    }
}
