/*
 * Keeps this object only in the Christmas season and turns on its snow effects; otherwise the
 * object is destroyed at Start.
 */
using UnityEngine;
using Welrinor;

public class ChristmasTime : MonoBehaviour
{
    public GameObject snowEffects;

    void Start()
    {
        if (!WelrinorSingleton<SeasonalPackManager>.Instance.IsChristmas)
        {
            Destroy(gameObject);
        }
        else
        {
            snowEffects.SetActive(true);
        }
    }
}
