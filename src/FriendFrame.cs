using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The frame around a friend's photo on the leaderboard: the invite frame for a friend who does
/// not play yet, else a frame for how far the friend has come, one per levelsPerFrame levels,
/// or the default frame when no level frames are set.
/// </summary>
[RequireComponent(typeof(Image))]
public class FriendFrame : MonoBehaviour
{
    public Sprite[] levelFrames;
    public int levelsPerFrame = 20;

    private Image frame;

    private Image Frame
    {
        get
        {
            if (frame == null)
            {
                frame = GetComponent<Image>();
            }
            return frame;
        }
    }

    public void Reset()
    {
        Frame.sprite = SpriteLoader.Instance.frames.defaultFrame;
    }

    public void SetInvitable()
    {
        Frame.sprite = SpriteLoader.Instance.frames.invitableFrame;
    }

    public void SetLevel(int level)
    {
        if (levelFrames == null || levelFrames.Length == 0 || level <= 0)
        {
            Reset();
            return;
        }
        int index = Mathf.Clamp((level - 1) / levelsPerFrame, 0, levelFrames.Length - 1);
        Frame.sprite = levelFrames[index];
    }
}
