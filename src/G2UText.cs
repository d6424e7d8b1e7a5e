/*
 * Unicode text that, on each Refresh with autoSetText on, rebuilds its text as prepend plus the
 * TextStrings entry for rowId plus append.
 */
using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
public class G2UText : UnicodeText
{
    public string rowId;
    public bool autoSetText = true;

    public string prepend = string.Empty;
    public string append = string.Empty;

    public void Set(string value)
    {
        base.Set(value);
    }

    public override void Refresh()
    {
        base.Refresh();
        if (autoSetText)
            Set(prepend + TextStrings.Get(rowId) + append);
    }
}
