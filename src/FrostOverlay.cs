/*
 * Keeps one dimmed, frosted backdrop directly behind whichever popup was reported open last.
 * Popups register through ReportOpen and ReportClose. The first registration fades the overlay in
 * while the frost shrinks from 1.5 to 1, and each change reparents the overlay next to the top
 * popup. The last close plays the reverse, then detaches the overlay, marks it to survive scene
 * loads and hides it. Validate creates any missing Image, CanvasGroup and frost child in Awake.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

using System.Collections.Generic;

public class FrostOverlay : WelrinorSingleton<FrostOverlay>
{
    // properties
    [SerializeField]
    private Color overlayColor;
    [SerializeField]
    private bool isTimeIndependent;

    // private variables
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private GameObject frostPanel;
    private RectTransform rectTransform;
    private int? tweenIdAlpha;
    private int? tweenIdScale;
    private bool isActive;

    private float maxBGAlpha = 1;
    private float maxFrostScale = 1.5f;
    [SerializeField]
    private float showTime = 0.4f;
    [SerializeField]
    private bool showOnEnable = true;

    private List<Transform> popUps = new List<Transform>();

    private void Awake()
    {
        Validate();
        base.Awake();
    }

    private void OnEnable()
    {
        if (showOnEnable)
            Show();
    }

    private void OnDisable()
    {
        CancelTween();
    }

    public void ReportOpen(Transform popup)
    {
        // Duplicate reports are ignored, so each popup counts once.
        if (popUps.Contains(popup))
            return;

        popUps.Add(popup);
        UpdateSiblingIndex(popup);
        // Only the first popup starts the show animation; later ones just move the overlay.
        if (popUps.Count == 1)
            Show();
    }

    public void ReportClose(Transform popup)
    {
        if (popUps.Count <= 0 || popup == null)
            return;

        // Remove finds nothing for a popup that was never reported, but the count check below
        // still runs.
        popUps.Remove(popup);
        if (popUps.Count == 0)
            Close();
        else
            UpdateSiblingIndex(popUps[popUps.Count-1]);
    }

    public void Show()
    {
        CancelTween();
        isActive = true;
        gameObject.SetActive(true);
        canvasGroup.alpha = 0;

        // Fades alpha from 0 to 1 and scales the frost from 1.5 to 1 over showTime, 0.4 seconds by
        // default.
        tweenIdAlpha = LeanTween.alphaCanvas(canvasGroup, maxBGAlpha, showTime)
            .setIgnoreTimeScale(isTimeIndependent)
            .id;

        frostPanel.transform.localScale = Vector3.one*maxFrostScale;
        frostPanel.SetActive(true);

        tweenIdScale = LeanTween.scale(frostPanel, Vector3.one, showTime)
            .setIgnoreTimeScale(isTimeIndependent)
            .id; 
    }

    public void Close()
    {
        canvasGroup.alpha = 1;
        tweenIdAlpha=LeanTween.alphaCanvas(canvasGroup, 0,showTime)
            .setIgnoreTimeScale(isTimeIndependent)
            .id;

        frostPanel.transform.localScale = Vector3.one;
        tweenIdScale = LeanTween.scale(frostPanel,Vector3.one* maxFrostScale, showTime)
            .setIgnoreTimeScale(isTimeIndependent)
            .setOnComplete(()=> 
            {
                // The reset waits for the scale tween, so the overlay hides only after the closing
                // animation ends.
                ResetFrostOverlay();
            }).id;
    }

    private void UpdateSiblingIndex(Transform popupTransform)
    {
        if (popupTransform == null)
        {
            ResetFrostOverlay();
            return;
        }

        if (transform.parent != popupTransform.parent)
        {
            transform.SetParent(popupTransform.parent);
        }

        transform.position = Vector3.zero;
        rectTransform.anchoredPosition3D = Vector3.zero;
        SetScaleAndSize();

        // SetSiblingIndex counts positions after removing the overlay. With the overlay at 1 and
        // the popup at 3, the popup shifts to 2 and the overlay lands at 3, above it. The check
        // then moves the overlay to 2 and pushes the popup back to 3, leaving the overlay just
        // behind it.
        transform.SetSiblingIndex(popupTransform.GetSiblingIndex());
        if (transform.GetSiblingIndex() > popupTransform.GetSiblingIndex())
        {
            transform.SetSiblingIndex(popupTransform.GetSiblingIndex());
        }
    }

    private void CancelTween()
    {
        if (tweenIdAlpha.HasValue)
            LeanTween.cancel(tweenIdAlpha.Value);
        if (tweenIdScale.HasValue)
            LeanTween.cancel(tweenIdScale.Value);
    }

    public void ResetFrostOverlay()
    {
        // Runs once per activation; the list is cleared so stale popups cannot keep the overlay
        // open.
        if (!isActive)
            return;
        isTimeIndependent = true;
        transform.SetParent(null);
        DontDestroyOnLoad(this);
        popUps = new List<Transform>();

        gameObject.SetActive(false);
        isActive = false;
    }

    private void SetScaleAndSize()
    {
        RectTransform rt = GetComponent<RectTransform>();

        rt.localScale = Vector3.one;
        rt.anchorMax = Vector2.one;
        rt.anchorMin = Vector2.zero;

        rt.offsetMin = Vector3.zero;
        rt.offsetMax = Vector3.zero;
    }

    private void Validate()
    {
        // Replaces the serialized colour with black at 200 of 255 alpha.
        overlayColor = new Color32(0, 0, 0, 200);

        var image = GetComponent<Image>();
        if (image == null)
            image = gameObject.AddComponent<Image>();
        image.color = overlayColor;

        // Forced on, so every tween ignores time scale and plays even while it is zero.
        isTimeIndependent = true;
        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();

        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
            canvasGroup = gameObject.AddComponent<CanvasGroup>();

        // Builds a tiled frost image from a Resources sprite, stretched to fill this overlay and
        // starting hidden at 1.5 scale.
        if (frostPanel == null)
        {
            var newFrostPanel = new GameObject("frost");
            var rt = newFrostPanel.AddComponent<RectTransform>();
            var imgComponent = newFrostPanel.AddComponent<Image>();
            imgComponent.sprite = Resources.Load<Sprite>("Frost_Overlay_v2");
            imgComponent.type = Image.Type.Tiled;
            newFrostPanel.transform.SetParent(transform);
            rt.localScale = Vector3.one * maxFrostScale;
            rt.localPosition = Vector3.zero;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = rt.offsetMax = Vector3.zero;

            frostPanel = newFrostPanel;
            frostPanel.SetActive(false);
        }
    }
}
