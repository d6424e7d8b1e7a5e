/*
 * Singleton whose RefreshPause override calls Initialize only when LocalAnalytics reports a
 * session that is not continued; Initialize and OnDynamicLink have empty bodies.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Welrinor;

public class WelrinorDynamicLink : WelrinorSingleton<WelrinorDynamicLink>
{

    public void Initialize()
    {
    }

    protected override void RefreshPause()
    {
        base.RefreshPause();
        if (!LocalAnalytics.Instance.IsContinuedSession)
        {
            Initialize();
        }

    }


    private void OnDynamicLink(object sender, EventArgs args)
    {
    }
}
