/*
 * What the level map keeps between scenes: the level just unlocked and whether its reward was
 * given, the level queued for the play dialog, and the level-up and second-witch flags of the
 * level being played.
 */
public static class LevelSelectController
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
}
