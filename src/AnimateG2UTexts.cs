/*
 * Cycles a text through a list of localized rows with a typing effect. Each string grows character
 * by character, stays for 2.5 seconds, then shrinks back to empty over half a second, and the next
 * row follows, wrapping to the start. Every step is a LeanTween on this object, chained through
 * completion callbacks, so OnDisable cancelling them halts the cycle.
 */
using rowIds = Google2u.Localization.rowIds;
using UnityEngine;

public class AnimateG2UTexts : WelrinorText
{
    public bool startRandomIndex;

    public rowIds[] rowIds;

    private int selectedIndex;

    private void OnEnable()
    {
        this.Set(string.Empty);
        this.selectedIndex = 0;
        if (this.startRandomIndex)
        {
            // Range's integer upper bound is exclusive, so the start is any valid index.
            this.selectedIndex = UnityEngine.Random.Range(0, this.rowIds.Length);
        }

        LeanTween.delayedCall(base.gameObject, 0.25f, new System.Action(this.Set));
    }

    private void Clear()
    {
        // Unity's == is true for a destroyed component, so late callbacks stop here.
        if (this == null)
        {
            return;
        }

        this.TweenLength(this.Get(), 0, 0.5f, delegate
       {
           this.selectedIndex = (this.selectedIndex + 1) % this.rowIds.Length;
           this.Set();
       });
    }

    private void Set()
    {
        if (this == null)
        {
            return;
        }

        string text = TextStrings.Get(this.rowIds[Mathf.Clamp(this.selectedIndex, 0, this.rowIds.Length - 1)]);
        // Typing time grows with length and caps at 2 seconds: 8 characters take 1.3 seconds, and
        // 20 or more take 2.
        this.TweenLength(text, text.Length, 0.5f + Mathf.Min(1.5f, text.Length / 10f), delegate
       {
           LeanTween.delayedCall(base.gameObject, 2.5f, this.Clear);
       });
    }

    private void TweenLength(string value, int to, float time, System.Action onComplete)
    {
        int length = this.Get().Length;
        LeanTween.value(base.gameObject, delegate(float len)
       {
           if (this == null)
           {
               return;
           }

           int shownLength = (int) len;
           if (shownLength > 0)
           {
               if (shownLength <= value.Length)
               {
                   this.Set(value.Substring(0, shownLength));
               }
           }
           else
           {
               this.Set(string.Empty);
           }
       }, length, to, time).setOnComplete(delegate
       {
           if (this == null)
           {
               return;
           }

           onComplete();
       });
    }

    private void OnDisable()
    {
        LeanTween.cancel(base.gameObject);
    }
}
