/*
 * Builds a label from several localization rows, joins them with optional separators and wraps
 * them in prepend and append. It rebuilds the label on every TextStrings.LanguageChanged event,
 * and it also runs in edit mode, where Refresh skips the font swap.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MultiTagG2UText : WelrinorText
{
    [SerializeField]
    private string[] rowIds;
    [SerializeField]
    private bool autoSetText = true;

    [SerializeField]
    private bool addNewLine;
    [SerializeField]
    private bool semiColon;
    [SerializeField]
    private string prepend = string.Empty;
    [SerializeField]
    private string append = string.Empty;

    private bool hasSet;

    void Awake()
    {
        base.Awake();

        TextStrings.LanguageChanged += Refresh;

        if (!hasSet)
        {
            Refresh();
        }
    }

    void OnDestroy()
    {
        TextStrings.LanguageChanged -= Refresh;
    }

    public void Set(string value)
    {
        hasSet = true;
        base.Set(value);
    }

    public void Refresh()
    {
        if (Application.isPlaying && TextStrings.HasInstance)
        {
            SetLanguageFont(TextStrings.Instance.IsUnicode);
        }

        if (autoSetText)
        {
            string str = string.Empty;

            for (int i = 0; i < rowIds.Length; i++)
            {
                str += TextStrings.Get(getRowId(rowIds[i]));
                // Separators go only between entries, so with both flags on, rows A and B give
                // "A\n: B". An empty rowIds yields just prepend plus append.
                if (i < rowIds.Length - 1)
                {
                    str += addNewLine ? "\n" : string.Empty;
                    str += semiColon ? ": " : string.Empty;
                }
            }

            Set(prepend + str + append);
        }
    }

    /// <summary>
    /// The index that matches is cast to the enum, so rowNames must list the names in enum order.
    /// An unknown name is logged with the object's path and falls back to HEADER_CODE.
    /// </summary>
    public Google2u.Localization.rowIds getRowId(string rID)
    {
        for (int i = 0; i < Google2u.Localization.Instance.rowNames.Length; i++)
        {
            if (rID == Google2u.Localization.Instance.rowNames[i])
            {
                return (Google2u.Localization.rowIds) i;
            }
        }
       
        WelrinorLog.Error("Invalid text Row Id :" + rID + " on " + transform.GetPath(), null);
        return Google2u.Localization.rowIds.HEADER_CODE;
    }
}
