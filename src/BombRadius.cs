/*
 * Centres a group of BombRadii cells on a bubble and gathers the bubbles they overlap. SetPosition
 * moves the group and turns on both the arrow's bomb-radius flag and per-cell checking. Once the
 * cells have updated, GetNormalBombList reads each cell's overlap and turns both flags off again.
 * NormalBombList is kept separately through NormalBombToggle.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

public class BombRadius : WelrinorSingletonScene<BombRadius>
{
    public List<Bubble> NormalBombList;
    public bool EnableCheckingForNormalBomb = false;
    public enum NormalBubbleListActions
    {
        Add,
        Delete,
        Claer
    };
    private BombRadii[] radiiList;
    void Awake()
    {
        // Runs the singleton base's Awake first, then starts NormalBombList empty.
        base.Awake();
        NormalBombList = new List<Bubble>();
    }
    void OnEnable()
    {
    }
    void Start()
    {
        // Children are gathered only once, so cells added later are never read by
        // GetNormalBombList.
        radiiList = GetComponentsInChildren<BombRadii>();
    }

    private void AddBubbleToNormalbomblist(Bubble bubble)
    {
        if (!NormalBombList.Contains(bubble))
        {
            NormalBombList.Add(bubble);
        }
    }

    private void RemoveBubbleFromNormalbomblist(Bubble bubble)
    {
        if (NormalBombList.Contains(bubble))
        {
            NormalBombList.Remove(bubble);
        }
    }

    private void ClearNormalBombList()
    {
        NormalBombList.Clear();
    }

    /// <summary>
    /// Add skips duplicates, Delete ignores bubbles not in the list, and Claer ignores the bubble
    /// argument.
    /// </summary>
    public void NormalBombToggle(NormalBubbleListActions action, Bubble b = null)
    {
        switch (action)
        {
            case NormalBubbleListActions.Add:
                {
                    AddBubbleToNormalbomblist(b);
                }
                break;
            case NormalBubbleListActions.Claer:
                {
                    ClearNormalBombList();
                }
                break;
            case NormalBubbleListActions.Delete:
                {
                    RemoveBubbleFromNormalbomblist(b);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns a new list with one entry per overlapping cell. Cells record overlaps only in their
    /// Update, so this needs at least one frame after SetPosition.
    /// </summary>
    public List<Bubble> GetNormalBombList()
    {
        List<Bubble> normalBubble = new List<Bubble>();
        foreach (BombRadii br in radiiList)
        {
            if (br.isOverLappingBubble)
            {
                normalBubble.Add(br.overLappedBubble);
            }
        }
        ToggleRadii(false);
        return normalBubble;
    }

    public void SetPosition(Bubble bubble)
    {
        transform.position = bubble.transform.position;
        ToggleRadii(true);
    }

    private void ToggleRadii(bool val)
    {
        GameplayController.Instance._shootArrow.useBombRadius = val;
        EnableCheckingForNormalBomb = val;
    }
}
