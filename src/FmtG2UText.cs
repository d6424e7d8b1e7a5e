/*
 * Label that shows a localized row chosen by name, formatted with param and wrapped in prepend and
 * append. It refreshes itself whenever the language changes, unless autoSetText is off.
 */
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class FmtG2UText : WelrinorText
{
    public string rowId;
    private bool hasSet = false;
    public bool autoSetText = true;
    public string prepend = string.Empty;
    public string append = string.Empty;
    public string param = 5.ToString();

    Google2u.Localization.rowIds RowId
    {
        get {
            // Linear search by name; the matching index is cast to the enum, and an unknown name
            // logs an error and falls back to HEADER_CODE.
            for ( int i = 0 ; i < Google2u.Localization.Instance.rowNames.Length ; i++ )
            {
                if ( this.rowId == Google2u.Localization.Instance.rowNames[i] )
                    return (Google2u.Localization.rowIds)i;
            }
            WelrinorLog.Error( "Invalid text Row Id :" + rowId + " on " + WelrinorStringLib.GetPath( transform )  );
            return Google2u.Localization.rowIds.HEADER_CODE;
        }
    }

    void Awake()
    {
        base.Awake();

        TextStrings.LanguageChanged += Refresh;
        // Skips the first fill when Set was already called before Awake.
        if ( !hasSet )
            Refresh();
    }

    void OnDestroy()
    {
        TextStrings.LanguageChanged -= Refresh;
    }

    public new void Set( string value)
    {
        hasSet = true;
        base.Set( value );
    }

	public void Refresh()
	{
        if ( autoSetText )
            Set( prepend + TextStrings.GetFmt( RowId, param ) + append );
    }
}
