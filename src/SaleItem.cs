/*
 * Percent badge that appears only while an in-app sale is on. It counts up from its previous value
 * to the new one with a tween.
 */
using Welrinor;
using UnityEngine;

public class SaleItem : MonoBehaviour
{
    WelrinorText text;
    int oldValue;
    int? tweenId;

    public void SetSale(int value)
    {
        if (!CheckVisibility(value))
        {
            gameObject.SetActive(false);
            return;
        }
        if (text == null)
        {
            text = GetComponentInChildren<WelrinorText>(true);
        }
        // A hidden badge restarts from 0, so showing it again animates the full count-up.
        if (!gameObject.activeInHierarchy)
        {
            oldValue = 0;
            SetTextVal(0);
        }

        if (value > 0)
        {
            gameObject.SetActive(true);
            RefreshCounter(oldValue, value);
        }

        oldValue = value;
    }

    float GetTime(int startValue, int newVal)
    {
        // The count runs at 25 percent points per second, capped at half a second. For example, 0
        // to 9 takes 0.36 s, and 0 to 20 would take 0.8 s but is cut to 0.5 s.
        return Mathf.Min(0.5f, (newVal - startValue)/25f);
    }

    private void SetTextVal(float val)
    {
        // The tweened float is truncated, so 8.9 shows as 8%.
        text.Set((WelrinorStringLib.getNumberString(((int)val), true) + "%"));
    }

    void RefreshCounter(int startValue, int newValue)
    {
        if (this == null)
        {
            return;
        }

        if (tweenId.HasValue)
        {
            // Cancelling the running tween stops two tweens from writing to the same text.
            LeanTween.cancel(tweenId.Value);
        }
        // Estimated time makes the count run on real time rather than scaled game time.
        tweenId = LeanTween.value(this.gameObject, SetTextVal, startValue, newValue, GetTime(startValue, newValue)).setUseEstimatedTime(true).id;
    }


    private bool CheckVisibility(int value)
    {
        return value > 0 && SaleManager.HasInstance && SaleManager.Instance.IsIAPSaleOn;
    }

}
