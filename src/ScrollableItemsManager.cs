using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a scroll list with one row a ScrollableItem, made from itemPrefab under content. Rows of
/// an earlier Show are reused and the ones left over are switched off; other children of content,
/// such as headers, are left where they are.
/// </summary>
public class ScrollableItemsManager : MonoBehaviour
{
    public ScrollableItemUI itemPrefab;
    public Transform content;

    private List<ScrollableItemUI> rows = new List<ScrollableItemUI>();

    public void Show(List<ScrollableItem> items)
    {
        if (content == null)
        {
            content = transform;
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i >= rows.Count)
            {
                rows.Add(Instantiate(itemPrefab, content, false));
            }
            rows[i].gameObject.SetActive(true);
            rows[i].Set(items[i]);
        }

        for (int i = items.Count; i < rows.Count; i++)
        {
            rows[i].gameObject.SetActive(false);
        }
    }
}
