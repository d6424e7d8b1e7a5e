/*
 * Keeps a particle system animating during a pause by stepping it by hand with unscaled time
 * whenever Time.timeScale is 0 in play mode.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class UnscaledParticleSystem : MonoBehaviour
{
    ParticleSystem ps;
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();

        if (Time.timeScale == 0 && Application.isPlaying)
        {
            ps.Simulate(0, true, true);
        }
    }

    void Update()
    {
        if (Time.timeScale == 0 && Application.isPlaying)
        {
            ps.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
