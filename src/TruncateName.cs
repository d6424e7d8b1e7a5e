using UnityEngine;
using Welrinor;

/// <summary>
/// Keeps a player's name on this label short enough for its frame: a longer name is cut at the
/// last whole word that fits (WelrinorStringLib.Truncate).
/// </summary>
[RequireComponent(typeof(WelrinorText))]
public class TruncateName : MonoBehaviour
{
    public int maxLength = 12;

    private WelrinorText label;

    private WelrinorText Label
    {
        get
        {
            if (label == null)
            {
                label = GetComponent<WelrinorText>();
            }
            return label;
        }
    }

    public void SetText(string name)
    {
        Label.Set(WelrinorStringLib.Truncate(name ?? string.Empty, maxLength));
    }

    /// <summary>
    /// Truncates whatever the label shows now, for names set on the label directly.
    /// </summary>
    public void Refresh()
    {
        SetText(Label.Get());
    }
}
