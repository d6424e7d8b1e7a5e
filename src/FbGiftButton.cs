/*
 * Button that opens the gift panel loaded from the FbGiftsUI resource, creating it once under
 * parent and reusing it on later clicks. Its own Animation runs at start only if the Facebook
 * singleton holds app requests, and the panel is given that Animation to play or stop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;
using Welrinor;


[System.Obsolete("fb gifts are deprecated")]
public class FbGiftButton : WelrinorButtonInteractable
{
    public Transform parent;

    FbGiftsUI fbGiftUI;
    string resourceName = "FbGiftsUI";

    void Start()
    {
        GetComponent<Animation>().enabled = Singleton<SPFacebook>.Instance.AppRequests.Count > 0;
    }

    protected override void OnClick()
    {
        base.OnClick();
        if (fbGiftUI == null)
        {
            GameObject go = Instantiate(Resources.Load(resourceName)) as GameObject;
            go.transform.SetParent(parent, false);
            go.name = resourceName;
            go.SetActive(false);
            fbGiftUI = go.GetComponent<FbGiftsUI>();
            fbGiftUI.giftButtonAnimator = GetComponent<Animation>();
        }
        fbGiftUI.gameObject.SetActive(true);
    }
}
