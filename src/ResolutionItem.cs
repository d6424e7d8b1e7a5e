/*
 * Shows minObj when the screen's width/height is below threshold, else maxObj; a 1080x1920 screen
 * gives 0.5625, selecting minObj.
 */
using UnityEngine;
using Welrinor;

[ExecuteInEditMode]
public class ResolutionItem : MonoBehaviour
{
    public GameObject minObj;
    public GameObject maxObj;
    public float threshold = 0.74f;


    void OnEnable()
    {
        Check();
    }

    void Check()
    {
        var lerp = (float)Screen.width / Screen.height;
        minObj.SetActive(lerp < threshold);
        maxObj.SetActive(lerp >= threshold);
    }
}
