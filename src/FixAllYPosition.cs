/*
 * Editor-mode helper for children named WorldSprite followed by a number: SetY stacks them
 * vertically 7.68 units apart, and SetSprites assigns sprites from toSet in rotation. Children
 * whose suffix is not an integer are passed over by the empty catch.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FixAllYPosition : MonoBehaviour
{
    public bool toSetYpos;
    public bool toSetSprites;

    const string NAME = "WorldSprite";
    const float YSTART = 0;
    const float YGAP = 7.68f;

    public Sprite[] toSet;

    void SetY()
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.StartsWith(NAME))
            {
                try
                {
                    int num = int.Parse(child.name.Substring(NAME.Length));
                    // Numbering starts at 1, so WorldSprite1 sits at y 0 and WorldSprite3 at
                    // 15.36.
                    float ypos = (num - 1) * YGAP;
                    Debug.Log("Setting ypos for child: " + child.name + " at " + ypos);
                    child.transform.localPosition = new Vector3(YSTART, ypos, 0f);
                }
                catch { }
            }

        }
        Debug.Log("---- FixAllYPosition All position set-----");
    }

    void SetSprites()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.StartsWith(NAME))
            {
                try
                {
                    int num = int.Parse(child.name.Substring(NAME.Length));
                    // Sprites cycle through toSet: with 3 sprites, WorldSprite4 takes index 0. An
                    // empty toSet makes the modulo throw, which the catch swallows, leaving the
                    // child unchanged.
                    int index = (num - 1) % toSet.Length;
                    Debug.Log("Setting sprite for child: " + child.name + " at " + index);
                    child.GetComponent<SpriteRenderer>().sprite = toSet[index];
                }
                catch { }
            }
        }
        Debug.Log("---- FixAllYPosition All position set-----");
    }
}
