/*
 * The level select screen of the map scene, and what the level map keeps between scenes: the
 * level just unlocked and whether its reward was given, the level queued for the play dialog, and
 * the level-up and second-witch flags of the level being played. Once the map's popup choice is
 * made, it opens the play dialog of the queued level.
 */
using UnityEngine;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;

public class LevelSelectController : MonoBehaviour
{
    public static bool FinishedSetup;
    public static bool UsingLevelUp;
    public static bool IsSecondWitchAttack;
    public static bool HasAnyExtraWorldToLoad;

    public static int NewUnlockedLevel;
    public static bool NewLevelRewardRecieved;

    public static int QueuedLevel;
    public static bool needShowPlayDialog;
    public static int LastVisit;

    /// <summary>
    /// Queues the play dialog of the level for when the map shows.
    /// </summary>
    public static void ShowPlayDialog(int level)
    {
        QueuedLevel = level;
        needShowPlayDialog = true;
    }

    /// <summary>
    /// Opens the queued dialog once, when the popups are chosen and no gate or box is opening; a
    /// tap on a CancelAutoPlayButton before then clears the request.
    /// </summary>
    void Update()
    {
        if (needShowPlayDialog && ShowAdPopup.Instance.CanMoveLevelIndicator())
        {
            needShowPlayDialog = false;
            int level = QueuedLevel;
            string play = TextStrings.Get(rowIds.ID_PLAY);
            WelrinorSingletonSafe<WelrinorDialog>.Instance.Show(string.Empty,
                TextStrings.Get(rowIds.ID_LEVEL) + " " + level, new[] { play }).Closed += button =>
                {
                    // "Play" enters the level as its map button does; the close button leaves the map.
                    if (button == play)
                    {
                        MapWorldManager.Instance.GetLevelAsync(level, selectLevel => selectLevel.Clicked());
                    }
                };
        }
    }
}
