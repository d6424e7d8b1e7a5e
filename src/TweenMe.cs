/// <summary>
/// The UI twin of TweenMeNonUI, with the same show and close API and effects, for panels and
/// other UI objects.
/// </summary>
public class TweenMe : TweenMeNonUI {
}
