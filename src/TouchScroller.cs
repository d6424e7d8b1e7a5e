/// <summary>
/// Whether the map may be scrolled by touch. Popups and unlock animations switch it off while they
/// run and back on when they end; the map's scrolling reads it.
/// </summary>
public static class TouchScroller
{
    public static bool Enabled = true;
}
