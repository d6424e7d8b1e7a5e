/*
 * Shows the player's photo from DalmelixLBCanvas on this Image, or clears it and applies the guest
 * border. It refreshes on enable and whenever DataRefreshed fires. With onlyFbPhoto set, the photo
 * is used only when IsFbPhoto is true.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class MyPhotoImage : MonoBehaviour
{
    Image img;
    public bool onlyFbPhoto;

    [SerializeField]
    private SetBorder borderCtrl = null;
    [SerializeField]
    private float borderFB = -10;
    [SerializeField]
    private float borderGuest = -10;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    void OnEnable()
    {
        DalmelixLBCanvas.DataRefreshed -= DownloadMyImage;
        // Removing the handler before adding it keeps a single subscription even if OnEnable runs
        // twice without OnDisable.
        DalmelixLBCanvas.DataRefreshed += DownloadMyImage;
        DownloadMyImage();
    }

    void OnDisable()
    {
        DalmelixLBCanvas.DataRefreshed -= DownloadMyImage;
    }

    void DownloadMyImage()
    {
        // The this != null test covers an event raised after the component was destroyed but while
        // the handler was still attached.
        if (this != null && DownloadImage.Instance.IsValidTex2D(DalmelixLBCanvas.Instance.MyPhoto))
        {
            if (!onlyFbPhoto || (onlyFbPhoto && DalmelixLBCanvas.Instance.IsFbPhoto))
            {
                img.overrideSprite = WelrinorUILib.SpriteFromTexture2d(DalmelixLBCanvas.Instance.MyPhoto);
                SetBorder(borderFB);
                return;
            }
        }

        // The fallback path runs when there is no valid texture or when a required Facebook photo
        // is missing, restoring the Image's own sprite.
        img.overrideSprite = null;
        SetBorder(borderGuest);
    }

    private void SetBorder(float border)
    {
        // Without a border controller, only the sprite changes.
        if (borderCtrl == null)
        {
            return;
        }
        borderCtrl.SetNewBorder(border);
    }
}
