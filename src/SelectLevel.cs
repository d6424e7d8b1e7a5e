/*
 * A level button on the map: the level it opens, its label and its theme. IsActive marks a button
 * in use, so BranchPairSetup reuses only the free ones. The button's click in the world scene calls
 * Clicked; an achievement level's button gets its box beside it.
 */
using TMPro;
using UnityEngine;
using Welrinor;

public class SelectLevel : MonoBehaviour
{
    public int ID;
    public bool IsActive;
    public LevelButtonTheme theme;
    public TextMeshPro MapName;

    public void SetLevel(int level)
    {
        ID = level;
        if (MapName != null)
        {
            MapName.text = level.ToString();
        }
        if (BranchPairSetup.Instance != null && WelrinorMapAchievementManager.Instance.IsAchievementLevel(level))
        {
            if (!BranchPairSetup.Instance.spawnedButtons.Contains(this))
            {
                BranchPairSetup.Instance.spawnedButtons.Add(this);
            }
            BranchPairSetup.Instance.SpawnAchievmentBox(level);
        }
    }

    /// <summary>
    /// A locked level is refused. An unlocked one is entered as a restart enters a level: one life
    /// spent, or the life shop when none is left; the game scene loads behind the loading screen.
    /// </summary>
    public void Clicked()
    {
        if (ID > LevelPlayerPrefs.GetMaxUnlockedLevel())
        {
            return;
        }
        if (ItemManager.Lifes > 0)
        {
            WelrinorSingleton<ItemManager>.Instance.SpendLife(1);
            BranchPairSetup.ResetAllValue();
            GlobalData.SetCurrentLevel(ID);
            WelrinorSingletonSafe<WelrinorLoading>.Instance.ShowLevelLoadingEffect((int)WelrinorSceneEnum.GameScene);
        }
        else
        {
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.LIFE_SHOP);
        }
    }
}
