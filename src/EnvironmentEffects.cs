/*
 * Switches scene weather effects so that only the chosen one is active.
 */
using UnityEngine;
using System;


public class EnvironmentEffects : MonoBehaviour
{
    [Serializable]
    public class Effect
    {
        public EffectName name;
        public GameObject obj;
    }


    public enum EffectName
    {
        NONE,
        RAIN,
        RAIN_STORM,
        SNOW,
        SNOW_STORM,
        AMBER,
        AURA,
        BUBBLES
    }

    [SerializeField]
    public Effect[] effects;

    public void ShowEffect(EffectName name)
    {
        foreach (Effect e in effects)
        {
            if (e != null && e.obj != null)
            {
                // Each entry is shown only if its name matches. NONE hides all of them unless an
                // entry is named NONE, and entries sharing a name are all shown.
                e.obj.SetActive(e.name == name);
            }
        }
    }
}
