/*
 * Text label that shows ItemManager's life cap each time it is enabled.
 */
using UnityEngine;
using Welrinor;

public class MaxLifeCounter : WelrinorText
{
	void OnEnable()
	{
        Set(ItemManager.CapOfLife.ToString());
	}
}
