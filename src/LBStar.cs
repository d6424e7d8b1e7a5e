using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The star badge beside a friend on the leaderboard: a star sprite with the friend's max level
/// on it, or the invite star with the invite mark for a friend who does not play yet.
/// </summary>
public class LBStar : MonoBehaviour
{
    public Image star;
    public WelrinorText levelText;
    public GameObject invitableMark;

    public void Reset()
    {
        if (levelText != null)
            levelText.Set(string.Empty);

        if (invitableMark != null)
            invitableMark.SetActive(false);
    }

    public void Set(Sprite sprite, string text, bool isInvitable)
    {
        if (star != null && sprite != null)
            star.sprite = sprite;

        if (levelText != null)
            levelText.Set(text);

        if (invitableMark != null)
            invitableMark.SetActive(isInvitable);
    }
}
