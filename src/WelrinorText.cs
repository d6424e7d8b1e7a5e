using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// The text counterpart of WelrinorImage: sets and reads the label of a UI Text or a TextMesh Pro
/// text on the same object, whichever is there. It keeps the fonts it started with, so a label
/// switched to another font can be put back, and tells listeners whenever its text is set.
/// </summary>
public class WelrinorText : MonoBehaviour
{
    private Text txt;
    private TMP_Text txtPro;
    private bool isInited;

    protected Font origFont;
    protected TMP_FontAsset origFontPro;

    public event Action OnTextChanged;

    protected void Awake()
    {
        Init();
    }

    /// <summary>
    /// Also runs on the first Set or Get, since another component may reach this label before its
    /// Awake.
    /// </summary>
    private void Init()
    {
        if (isInited)
            return;
        isInited = true;

        txt = GetComponent<Text>();
        txtPro = GetComponent<TMP_Text>();

        if (txt == null && txtPro == null)
        {
            WelrinorLog.Error(gameObject.name + "  must have text or text mesh pro");
            return;
        }

        origFont = GetFont();
        origFontPro = GetFontPro();
    }

    public void Set(string value)
    {
        Init();
        if (txt != null)
        {
            txt.text = value;
        }

        if (txtPro != null)
        {
            txtPro.text = value;
        }

        if (OnTextChanged != null)
        {
            OnTextChanged();
        }
    }

    public string Get()
    {
        Init();
        if (txt != null)
            return txt.text;

        if (txtPro != null)
            return txtPro.text;

        return string.Empty;
    }

    public Font GetFont()
    {
        Init();
        return txt != null ? txt.font : null;
    }

    public TMP_FontAsset GetFontPro()
    {
        Init();
        return txtPro != null ? txtPro.font : null;
    }

    /// <summary>
    /// A null font leaves that kind of text as it is.
    /// </summary>
    public void SetFont(Font font, TMP_FontAsset fontPro)
    {
        Init();
        if (txt != null && font != null)
        {
            txt.font = font;
        }

        if (txtPro != null && fontPro != null)
        {
            txtPro.font = fontPro;
        }
    }

    /// <summary>
    /// Shows the wide-script font of TextStrings for a unicode language, else the fonts this label
    /// started with.
    /// </summary>
    protected void SetLanguageFont(bool unicode)
    {
        if (unicode)
        {
            SetFont(WelrinorSingleton<TextStrings>.Instance.unicodeFont, WelrinorSingleton<TextStrings>.Instance.unicodeFontPro);
        }
        else
        {
            SetFont(origFont, origFontPro);
        }
    }

    /// <summary>
    /// Only TextMesh Pro has margins; a UI Text ignores it.
    /// </summary>
    public void SetMargin(Vector4 margin)
    {
        Init();
        if (txtPro != null)
        {
            txtPro.margin = margin;
        }
    }
}
