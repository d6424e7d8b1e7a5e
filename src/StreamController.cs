/*
 * Once in Awake, sets the particle start lifetime to maxStartLifeTime at factor 0 and
 * minStartLifeTime at factor 1.
 */
using Welrinor;
using UnityEngine;

public class StreamController : MonoBehaviour
{
    [SerializeField]
    private float maxStartLifeTime;

    [SerializeField]
    private float minStartLifeTime;

    private void Awake()
    {
        ParticleSystem fx = GetComponent<ParticleSystem>();
        fx.startLifetime = Mathf.Lerp(maxStartLifeTime, minStartLifeTime, WelrinorUILib.GetMyLerpResolution(false));
    }
}
