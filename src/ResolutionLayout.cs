/*
 * On enable, interpolates a layout group's spacing and anchored position between min and max
 * values using the factor from WelrinorUILib.GetMyLerpResolution.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ResolutionLayout : MonoBehaviour
{
    [SerializeField]
    private bool isGridLayout = false;
    
    [SerializeField]
    private Vector3 minPosition = Vector3.zero;

    [SerializeField]
    private Vector3 maxPosition = Vector3.zero;

    [SerializeField]
    private Vector2 minSpacing = Vector3.zero;

    [SerializeField]
    private Vector2 maxSpacing = Vector3.zero;

    [SerializeField]
    LayoutGroup layoutGroup = null;


    void OnEnable()
    {
        Check();
    }

    void Check()
    {
        // layoutGroup must be a GridLayoutGroup when isGridLayout is set and a
        // HorizontalOrVerticalLayoutGroup otherwise, or the cast throws; the linear case uses only
        // the x of the spacing vectors.
        if(isGridLayout)
        {
            ((GridLayoutGroup)layoutGroup).spacing = Vector2.Lerp(minSpacing, maxSpacing, WelrinorUILib.GetMyLerpResolution(forceRefresh: false)); 
        }
        else
        {
            ((HorizontalOrVerticalLayoutGroup)layoutGroup).spacing = Mathf.Lerp(minSpacing.x, maxSpacing.x, WelrinorUILib.GetMyLerpResolution(forceRefresh: false)); 
        }
        // The Vector3 positions convert to Vector2 here, so their z values are ignored.
        layoutGroup.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(minPosition, maxPosition, WelrinorUILib.GetMyLerpResolution(forceRefresh: false));
    }
}
