/*
 * Debug overlay that draws three buttons down the right edge, each switching background music
 * through the shared BgMusicManager.
 */
using Welrinor;
using Welrinor.BubbleShooter;
using UnityEngine;

public class BgMusicTest : MonoBehaviour { 
    void OnGUI()
    {
        // The first button's top sits at mid-screen: on a 1080-pixel screen the base is
        // 540-90=450, so the buttons start at 540, 630 and 720, each 80x50 and 100 pixels from the
        // right.
        int buttonHeight = Screen.height / 2;
        int spacing = 90;
        buttonHeight = buttonHeight - spacing;
        if (GUI.Button(new Rect(Screen.width - 100, buttonHeight + spacing, 80, 50), "Map"))
        {
            BgMusicManager.Instance.PlayMapClip();
        }
        if (GUI.Button(new Rect(Screen.width - 100, buttonHeight + spacing * 2, 80, 50), "Game"))
        {
            BgMusicManager.Instance.PlayGameClip(ResourceLoader.Instance.GetAudio("InGame_1", true));
        }
        if (GUI.Button(new Rect(Screen.width - 100, buttonHeight + spacing * 3, 80, 50), "Win"))
        {
            BgMusicManager.Instance.PlayWinClip();
        }
    }
}
