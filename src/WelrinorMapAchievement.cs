/*
 * Holds one map achievement row: its level, three animation names and three gem rewards.
 */
using System;

[Serializable]
public class WelrinorMapAchievement
{
    public int Level;
    public string LockedAnim;
    public string UnlockedAnim;
    public string OpeningAnim;
    public int[] RewardGems;
}
