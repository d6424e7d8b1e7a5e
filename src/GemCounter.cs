/*
 * Shows the gem total as text and, whenever ItemManager raises GemsChanged, counts up or down to
 * the new value with a LeanTween value tween.
 */
using UnityEngine;

public class GemCounter : WelrinorText
{
    private int origValue;

    protected new void Awake()
    {
        base.Awake();

        ItemManager.GemsChanged -= GemsChanged;
        ItemManager.GemsChanged += GemsChanged;

        origValue = ItemManager.Gems;
        Set(origValue.ToString());
    }

    protected void Start()
    {
        // The total is read again here in case it changed between Awake and Start.
        origValue = ItemManager.Gems;
        Set(origValue.ToString());
    }

    protected void OnDestroy()
    {
        ItemManager.GemsChanged -= GemsChanged;
    }

    private void GemsChanged()
    {
        if(ItemManager.Gems != origValue)
        {
            RefreshCounter();
        }
    }

    private float GetTime(int oldVal, int newVal)
    {
        // The count takes one second per 100 gems gained, clamped to 0.5–3 s: +50 gives 0.5 s,
        // +250 gives 2.5 s and +1000 gives 3 s. A loss gives a negative value and so 0.5 s.
        return Mathf.Min(3.0f, Mathf.Max(0.5f, ((newVal - oldVal) / 100.0f)));
    }

    private void RefreshCounter()
    {
        if(this == null)
        {
            return;
        }

        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, (float val) =>
        {
            Set(((int)val).ToString());
        },
        origValue,
        ItemManager.Gems,
        GetTime(origValue, ItemManager.Gems)).setUseEstimatedTime(true);

        // This is set right after the tween starts, so a change during a count starts the next
        // tween from this target rather than from the number on screen.
        origValue = ItemManager.Gems;
    }
}
