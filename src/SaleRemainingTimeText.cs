/*
 * Shows the time left on the largest in-app bonus sale found when enabled, rewriting it each frame
 * and clearing the text once that sale is missing or inactive.
 */
using System;
using Welrinor;
using UnityEngine;

public class SaleRemainingTimeText : WelrinorText
{
    DailySale.SaleInfo topSale;

    void OnEnable()
    {
        topSale = DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);
    }

    void Update()
    {
        if (topSale != null && topSale.IsActive())
        {
            Set(topSale.TimeRemaining().ToWelrinorString());
        }
        else
        {
            Set(string.Empty);
        }
    }
}
