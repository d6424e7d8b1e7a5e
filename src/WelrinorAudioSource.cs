using Welrinor;
using UnityEngine;

/// <summary>
/// Gets the audio source. if not exist then log an error. Also checks if WELRINOR_Setting enable to determine playing status.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class WelrinorAudioSource : MonoBehaviour
{
	public enum SettingBinding
	{
		NONE = 0,
		MUSIC,
		SOUND,
	}

    public bool playOnStart;
    public bool playOnEnable;
    public SettingBinding binding;

    private AudioSource source;

    public bool loop
    {
        set { source.loop = value; }
        get { return source.loop; }
    }

    public AudioClip clip
    {
        set { source.clip = value; }
        get { return source.clip; }
    }

    public float volume
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    public float pitch
    {
        get { return source.pitch; }
        set { source.pitch = value; }
    }

    #region LifeCycle
    private void Awake()
    {
        Check();
    }

    /// <summary>
    /// Caches the AudioSource component.
    /// </summary>
    public void Check()
    {
        if (source == null)
            source = GetComponent<AudioSource>();

        if (source == null)
        {
            WelrinorLog.Error(gameObject.name + " - add AudioSource");
        }
    }

    private void Start()
    {
        if (playOnStart)
            Play();
    }

    private void OnEnable()
    {
        if (playOnEnable)
            Play();
    }
    #endregion
    #region Play
    /// <summary>
    /// Audio the source Play.
    /// </summary>
    public void Play(AudioClip clip, float volume = 1f, bool loop = false)
    {
        if (source == null)
            Check();

        source.clip = clip;
        source.volume = volume;
        source.loop = loop;

        Play();
    }

    /// <summary>
    /// Plays current clip.
    /// </summary>
    public void Play()
    {
		if (CanPlay())
		{
			if (source == null)
				Check();

			source.Play();
		}
    }

    /// <summary>
    /// Stop this source.
    /// </summary>
    public void Stop()
    {
        source.Stop();
    }

    /// <summary>
    /// Plays the one shot of clip.
    /// </summary>
    /// <param name="clip">Clip. AudioClip.</param>

    public void PlayOneShot(AudioClip clip)
    {
		if (CanPlay())
		{
			if (source == null)
				Check();

			source.PlayOneShot(clip);
		}
    }

    /// <summary>
    /// Plays the one shot of clip.
    /// </summary>
    /// <param name="clip">Clip. AudioClip</param>
    /// <param name="vol">Volume. float</param>
    public void PlayOneShot(AudioClip clip, float vol)
    {
		if (CanPlay())
		{
			if (source == null)
				Check();

			source.PlayOneShot(clip, vol);
		}
    }

	private bool CanPlay()
	{
		if (WelrinorSetting.HasInstance)
		{
			if (binding == SettingBinding.MUSIC)
			{
				return WelrinorSetting.Instance.userSetting.musicOn;
			}
			else if (binding == SettingBinding.SOUND)
			{
				return WelrinorSetting.Instance.userSetting.soundOn;
			}
		}
		
		return true;
	}
    #endregion
}
