/*
 * Insets its RectTransform from its parent by border on every side, or only from the top when
 * setHeaderOnly is set; enabling, resizing and SetNewBorder only raise a flag, and the next Update
 * applies it once.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class SetBorder : MonoBehaviour
{
    RectTransform rt;
    public float border = 100f;
    public bool setHeaderOnly = false;
    bool triggerRefresh;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    void OnRectTransformDimensionsChange()
    {
        QueueRefresh();
    }

    void OnEnable()
    {
        QueueRefresh();
    }

    public void SetNewBorder(float val)
    {
        border = val;
        QueueRefresh();
    }

    public void QueueRefresh()
    {
        triggerRefresh = true;
    }

    void Update()
    {
        if (triggerRefresh)
        {
            if (setHeaderOnly)
            {
                rt.offsetMax = new Vector2(0, -border);
                rt.offsetMin = new Vector2(0, 0);
            }
            else
            {
                // With border 100 the rect shrinks 100 units inward on each edge: offsetMin (100,
                // 100), offsetMax (-100, -100).
                rt.offsetMax = new Vector2(-border, -border);
                rt.offsetMin = new Vector2(border, border);
            }
            triggerRefresh = false;
        }
    }
}
