/*
 * Fades a WelrinorAudioSource's volume linearly between two values on unscaled time, so the fade
 * keeps running while the time scale is zero. StartTween sets the starting volume at once, and the
 * final frame snaps to the target.
 */
using UnityEngine;
using Welrinor;

public class TweenVolume : MonoBehaviour 
{
	[SerializeField]
	private WelrinorAudioSource audioSource;
	
	[SerializeField]
	private float delay;
	
	[SerializeField]
	private float duration;
	
	private float startVol, endVol;
	
	private float startTime;
	
	private bool isTweeening;

	void Awake()
	{
		if(audioSource == null) 
        {
			audioSource = GetComponent<WelrinorAudioSource>();
		}
	}

	void Update()
	{
		if(isTweeening)
		{			
			float currentTime = Mathf.Min(Time.unscaledTime - startTime, duration);
			// Fading from 0 to 1 over 2 s, the volume is 0.25 after 0.5 s.
			audioSource.volume = Mathf.Lerp(startVol, endVol, currentTime/ duration);
			
			if(currentTime == duration )
			{
				isTweeening = false;
				audioSource.volume = endVol;
			}
		}
	}
	
	public void StartTween(float from, float to, float d)
	{
		startTime = Time.unscaledTime;
		audioSource.volume = from;
		startVol = from;
		endVol = to;
		duration = d;
		
		isTweeening = true;
	}
}
