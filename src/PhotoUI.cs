/*
 * Captures the screen, shows the capture with a scale-in animation and camera sound, then shares
 * it with text. Show starts a capture only when photo sharing is requested and storage permission
 * is held or can be prompted for; otherwise it shares text at once. HandleScreenCaptured
 * unsubscribes, keeps the texture, animates and calls SharePhoto, which requests permission before
 * ShareNow.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoUI : Welrinor.WelrinorSingletonSafe<PhotoUI> {

    public Image myImageToShow;
    public PlaneTweener myTweener;
    /// <summary>
    /// Set from the start of a capture until its callback runs; Show ignores calls meanwhile.
    /// </summary>
    bool isCapturing = false;
    public Image blackBground;
    public GameObject screenshotItems;
    public AudioClip cameraClicked;

    LeanTweenType scaleEase = LeanTweenType.easeInCirc;
    float initialScale = 2.2f;
    float scaleTweenTime = 0.9f;
    bool canSharePhoto = true;
    /// <summary>
    /// Holds the last captured texture. It is destroyed when replaced or on Close, and ShareNow
    /// attaches it only if present.
    /// </summary>
    Texture2D prevTex;

    void Start(){
        blackBground.gameObject.SetActive(false);
        myTweener.gameObject.SetActive(false);
        screenshotItems.SetActive(false);
    }

    public void Show(bool canSharePhoto){
        if(isCapturing){
            return;
        }
        this.canSharePhoto = canSharePhoto;
        if(this.canSharePhoto && (Welrinor.WelrinorSingleton<WelrinorPermissionRequester>.Instance.HasExtPermission() || Welrinor.WelrinorSingleton<WelrinorPermissionRequester>.Instance.CanPromptForExtPermission(true))){
            isCapturing = true;
            // Subscribed before CaptureScreen so the result cannot be missed; the handler removes
            // itself after one call.
            Welrinor.WelrinorSingleton<Welrinor.WelrinorScreenshot>.Instance.ScreenCaptured += HandleScreenCaptured;
            screenshotItems.SetActive(true);
            Welrinor.WelrinorSingleton<Welrinor.WelrinorScreenshot>.Instance.CaptureScreen();
        }else{
            ShareNow();
        }
    }

    void HandleScreenCaptured(Texture2D screenCapture)
    {
        Welrinor.WelrinorSingleton<Welrinor.WelrinorScreenshot>.Instance.ScreenCaptured -= HandleScreenCaptured;
        isCapturing = false;
        screenshotItems.SetActive(false);
        if(screenCapture != null)
        {
            // Frees the previous capture before keeping the new one, so at most one texture is
            // held here.
            if(prevTex != null)
            {
                Destroy(prevTex);
            }
            prevTex = screenCapture;
            
            myImageToShow.sprite = Welrinor.WelrinorUILib.SpriteFromTexture2d(screenCapture);
            Transform parent = myImageToShow.transform.parent;
            // Starts at initialScale (2.2) and shrinks to 1 over 0.9 s with an ease-in curve; the
            // camera sound plays as the tween starts.
            LeanTween.scale(parent.gameObject, Vector3.one, scaleTweenTime).setOnStart(delegate
            {
                parent.localScale = initialScale * Vector3.one;

                Welrinor.WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(cameraClicked);
            }).setOnComplete(delegate 
            {
                // After a 0.15 s pause the backdrop appears and sharing begins.
                LeanTween.delayedCall(parent.gameObject, 0.15f, delegate
                {
                    parent.localScale = Vector3.one;
                    blackBground.gameObject.SetActive(true);
                    SharePhoto();
                });
            }).setEase(scaleEase);
            myTweener.Show(null);
        }
    }

    public void SharePhoto()
    {
        Welrinor.WelrinorSingleton<WelrinorPermissionRequester>.Instance.RequestExtPermForPhoto(ShareNow);
    }

    void ShareNow(){
        string text = Communicator.GetSharingText();
        // The text goes to the clipboard on both branches.
        UniPasteBoard.SetClipBoardString(text);
        // The image is attached only if the caller allowed it, permission is held and a capture
        // exists; otherwise text alone is shared.
        if(canSharePhoto && Welrinor.WelrinorSingleton<WelrinorPermissionRequester>.Instance.HasExtPermission() && prevTex != null){
            UM_ShareUtility.ShareMedia("Beach Pop", text, prevTex);
        }else{
            Debug.Log("(todel): Sharing Text: "  + text);
            UM_ShareUtility.ShareMedia("Beach Pop", text);
        }
    }

    void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    public void Close()
    {
        myTweener.Close(delegate { 
            blackBground.gameObject.SetActive(false);
            myTweener.gameObject.SetActive(false);
            if(this != null && prevTex != null)
            {
                Destroy(prevTex);
            }
        });
    }
}
