/*
 * Hides its GameObject whenever it is enabled while the Dalmelix instance reports ENABLED as
 * false.
 */
using Welrinor.Dalmelix;
using UnityEngine;

public class DalmelixEnableOnly : MonoBehaviour
{
	void OnEnable()
	{
		if (!Dalmelix.Instance.ENABLED)
			gameObject.SetActive(false);
	}
}
