/*
 * Plays background music by crossfading between two audio sources, with toggle marking which of s1
 * and s2 holds the current clip. Every public Play* helper goes through Play, which cancels
 * running fades through Clear and fades the old source out. After a LeanTween delay it puts the
 * new clip on the other source and fades it in. With music switched off, Play only stores the clip
 * on the current source, so MusicSettingChanged(true) can start it later; UnMute restarts playback
 * through that same method.
 */
using Welrinor;
using UnityEngine;

public class BgMusicManager : WelrinorSingletonSafe<BgMusicManager>
{
	public const float FADE_TIME = 2.5f;

	public AudioClip menuMusic;

	public AudioClip mapMusic;

	public AudioClip[] winClips;

	public WelrinorAudioSource s1;

	public WelrinorAudioSource s2;

	/// <summary>
	/// True when s1 is the current source, false when s2 is.
	/// </summary>
	private bool toggle;

	private AudioClip prevClip;

	public int? volUpTween;

	public int? volDownTween;

	public int? delayTween;

	private bool useEstimatedTime = true;

	private bool muted;

	public void Mute()
	{
		muted = true;
		s1.Stop();
		s2.Stop();
	}

	public void UnMute()
	{
		muted = false;
		MusicSettingChanged(WelrinorSetting.Instance.userSetting.musicOn);
	}

	public void PlayMenuClip()
	{
		Play(menuMusic, 0.5f);
	}

	public void PlayMapClip()
	{
		Play(mapMusic, 0.5f);
	}

	public void PlayChristmasClip()
	{
		Play(ResourceLoader.Instance.GetAudio("Xmas", true), 0.75f);
	}

	public void PlayGameClip(AudioClip clip)
	{
		if (clip == null)
		{
			WelrinorLog.Error("Asking me to play null game clip");
		}
		else
		{
			Play(clip, 0.5f);
		}
	}

	public void PlayWinClip()
	{
		Play(WelrinorRandom.pickRandom(winClips), 0.7f, 1f);
	}

	private void Play(AudioClip clip, float maxVol = 1f, float time = 2.5f)
	{
		// Unity's overloaded == catches a destroyed component; a clip equal to prevClip is skipped
		// so it isn't restarted.
		if (!(this == null) && !(clip == null) && !(clip == prevClip))
		{
			if (!WelrinorSetting.Instance.userSetting.musicOn)
			{
				prevClip = clip;
				if (toggle)
				{
					s1.clip = clip;
				}
				else
				{
					s2.clip = clip;
				}
			}
			else
			{
				// Left null until the delayed call runs, so if a newer Play cancels that call, the
				// same clip can still be requested again.
				prevClip = null;
				Clear();
				WelrinorAudioSource toPlay = s1;
				WelrinorAudioSource toFadeOut = s2;
				if (toggle)
				{
					toPlay = s2;
					toFadeOut = s1;
				}
				toggle = !toggle;
				// With time 2.5 the fade-out takes 1.75 s, the clip swap happens at 0.625 s and
				// the fade-in takes 2 s.
				volDownTween = TweenVol(toFadeOut, toFadeOut.volume, 0f, 0.7f * time);
				delayTween = LeanTween.delayedCall(base.gameObject, 0.25f * time, (System.Action)delegate
				{
					toPlay.clip = clip;
					prevClip = clip;
					if (muted)
					{
						SetAudioVolume(toPlay, maxVol);
						return;
					}
					toPlay.Play();
					volUpTween = TweenVol(toPlay, 0f, maxVol, 0.8f * time);
				}).setUseEstimatedTime(useEstimatedTime).id;
			}
		}
	}

	private int TweenVol(WelrinorAudioSource audio, float from, float to, float time)
	{
		SetAudioVolume(audio, from);
		return LeanTween.value(base.gameObject, delegate(float val)
		{
			SetAudioVolume(audio, val);
		}, from, to, time).setOnComplete((System.Action)delegate
		{
			SetAudioVolume(audio, to);
		}).setUseEstimatedTime(useEstimatedTime)
			.id;
	}

	private void SetAudioVolume(WelrinorAudioSource audio, float vol)
	{
		if (audio != null)
		{
			audio.volume = vol;
		}
	}

	private void Clear()
	{
		if (volUpTween.HasValue)
		{
			LeanTween.cancel(volUpTween.Value);
		}
		if (volDownTween.HasValue)
		{
			LeanTween.cancel(volDownTween.Value);
		}
		if (delayTween.HasValue)
		{
			LeanTween.cancel(delayTween.Value);
		}
		volUpTween = null;
		volDownTween = null;
		delayTween = null;
	}

	public void MusicSettingChanged(bool newVal)
	{
		s1.Stop();
		s2.Stop();
		if (newVal)
		{
			if (toggle)
			{
				s1.Play();
			}
			else
			{
				s2.Play();
			}
		}
	}
}
