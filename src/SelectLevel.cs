/*
 * A level button on the map: the level it opens, its label and its theme. IsActive marks a button
 * in use, so BranchPairSetup reuses only the free ones.
 */
using TMPro;
using UnityEngine;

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
    }
}
