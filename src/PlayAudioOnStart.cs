/*
 * Plays the attached AudioSource each time the object is enabled, after delay seconds. When
 * fadeTime is positive, volume ramps from 0.2 up to the source's first-seen volume. Disabling
 * cancels pending tweens on the object.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayAudioOnStart : MonoBehaviour
{
    AudioSource source;
    /// <summary>
    /// Stays negative until the first fade, then keeps the volume read at that time, so later fades
    /// return to it rather than to a partly faded value.
    /// </summary>
    float targetVolume = -1f;
    /// <summary>
    /// When true, the delay runs on real time and ignores the time scale.
    /// </summary>
    public bool useEstimatedTime = true;
    public float delay;
    public float fadeTime;
    void Awake(){
        source = GetComponent<AudioSource>();
    }
    void OnEnable()
    {
        Play();
    }

    void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    public void Play(AudioClip clip)
    {
        if(source == null)
        {
            source = GetComponent<AudioSource>();
        }
        source.clip = clip;
        Play();
    }

    public void Play()
    {
        LeanTween.delayedCall(gameObject, delay, delegate {
            if(source == null)
            {
                source = GetComponent<AudioSource>();
            }
            if(fadeTime > 0)
            {
                FadeVol();
            }
            source.Play();
        }).setUseEstimatedTime(useEstimatedTime);
    }

    public void FadeVol()
    {
        if(targetVolume < 0f)
        {
            targetVolume = source.volume;
        }
        LeanTween.value(gameObject, delegate (float val)
        {
            source.volume = val;
        }, 0.2f, targetVolume, fadeTime);
    }
}
