/*
 * Button that opens the photo-sharing screen and tells it whether to share a photo. On Android or
 * iOS it also swaps its icon sprite and position, when those are set.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ShareScreenshotButton : WelrinorButtonInteractable
{
    [SerializeField]
    private Image imgToChange;
    [SerializeField]
    private Sprite ios;
    [SerializeField]
    private Sprite android;
    // IF we want to make sure that we have permission before this button is clicked. 
    [SerializeField]
    private bool sharePhotoOnlyIfPermission;
    [SerializeField]
    private bool shareTextOnly;

    [SerializeField]
    private Vector2 positioniOS;
    [SerializeField]
    private Vector2 positionAndroid;

    void Awake()
    {
        base.Awake();
        SetImage();
    }

    protected void SetImage()
    {
        if (imgToChange != null)
        {
            // On any other platform, or when the sprite for this platform is missing, the image
            // keeps its authored sprite and position.
            if (Application.platform == RuntimePlatform.Android && android != null)
            {
                imgToChange.sprite = android;
                imgToChange.GetComponent<RectTransform>().anchoredPosition = positionAndroid;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer && ios != null)
            {
                imgToChange.sprite = ios;
                imgToChange.GetComponent<RectTransform>().anchoredPosition = positioniOS;
            }
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        // Photo sharing is on unless text-only is set. With the permission flag set, it also needs
        // HasExtPermission to return true. Example: text-only false, flag true and no permission
        // means Show receives false.
        bool sharePhoto = !shareTextOnly;
        if (sharePhotoOnlyIfPermission)
        {
            sharePhoto &= WelrinorPermissionRequester.Instance.HasExtPermission();
        }
        PhotoUI.Instance.Show(sharePhoto);
    }
}
