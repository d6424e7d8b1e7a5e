/*
 * Map slot that scales itself with screen resolution. When SetLevel is asked to activate, it
 * spawns the level button for its id once and attaches it under itself.
 */
using UnityEngine;
using Welrinor;

public class LevelButtonParent : MonoBehaviour
{
    const bool POOL_ENABLED = false;

    public SelectLevel child;
    public int ID;
    public bool flipMe;

    void Awake()
    {
        transform.localScale = WelrinorUILib.LerpResolution(0.85f, 1f) * Vector3.one;
    }

    public void SetLevel(int id, bool activate)
    {
        ID = id;
        // A slot spawns at most one child; later calls only update ID.
        if (activate && child == null)
        {
            child = BranchPairSetup.Instance.SpawnLevelButton( id);
            // The spawned button's parent object is the one attached here, keeping its local
            // layout.
            child.transform.parent.SetParent(this.transform, false);
            child.SetLevel(ID);
            if (flipMe)
            {
                // A flipped slot turns 180 degrees about Y. The map name is then reset to zero
                // world rotation so its text does not appear mirrored.
                transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            }
            child.MapName.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
