using UnityEngine;

/// <summary>
/// Stops map touch scrolling while this component is enabled, e.g. on a popup opened over the
/// map, and allows it again when it is disabled.
/// </summary>
public class DisableTouchScroller : MonoBehaviour
{
    void OnEnable()
    {
        TouchScroller.Enabled = false;
    }

    void OnDisable()
    {
        TouchScroller.Enabled = true;
    }
}
