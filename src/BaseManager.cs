/*
 * Plays sound effects through a growing pool of AudioSources cloned from mySource, and groups the
 * clip references into serializable categories set in the inspector. Start pre-creates 25 pooled
 * sources. Every play request goes through GetSource, which reuses an idle source or adds a new
 * one. PlaneOpen and PlaneClose play one-shots directly on mySource. All playback is gated by
 * CanPlaySound, which needs this object, mySource and the settings singleton to exist and the
 * user's sound setting to be on.
 */
using UnityEngine;
using Welrinor;

public class BaseManager : WelrinorSingletonSafe<BaseManager>
{

	public WelrinorAudioSource mySource;
	public SFXUI sfxUI;
	public SFXPBoosts sfxBoosts;
	public SFXInGameEffect ingameEffect;
	public SFXReward sfxReward;
	public SFXRescueBirds sfxRescueBirds;
	public SFXCharacter sfxCharacter;
	public SFXEnemy sfxBoss;
	public SFXEnemy sfxMiniBoss;
	public SFXEnemy sfxMinions;
	public SFXOther sfxOther;

	[System.Serializable]
	public class SFXPBoosts
	{
		public AudioClip bomb;
		public AudioClip magic;
		public AudioClip fireball;
		public AudioClip snake;
		public AudioClip prelevelActivation;
		public AudioClip levelUpActive;
		public AudioClip boostActivate;
	}

	[System.Serializable]
	public class SFXInGameEffect
	{
		public AudioClip ready;
		public AudioClip go;
		public AudioClip swap;
		public AudioClip bubblethrow;
		public AudioClip tensed;
		public AudioClip thunderBubble;
		public AudioClip bubbleBurst;
		public AudioClip bubbleTouched;
		public AudioClip[] victory;
		public AudioClip winClip;
		public AudioClip loseClip;
		public AudioClip plusOneBubbleSound;
		public AudioClip minusBubbleSound;
	}

	[System.Serializable]
	public class SFXUI
	{
		public AudioClip button;
		public AudioClip touched;
		public AudioClip spinWheel;
		public AudioClip continuePopUp;
		public AudioClip tap;
		public AudioClip open;
		public AudioClip close;
		public AudioClip[] starPlaced;
		public AudioClip timer;
		public AudioClip win;
		public AudioClip coinPurchased;
		public AudioClip coinSalePopUp;
	}

	[System.Serializable]
	public class SFXReward
	{
		public AudioClip boostAdded;
		public AudioClip coinAdded;
		public AudioClip fullLife;	
	}

	[System.Serializable]
	public class SFXRescueBirds
	{
		public AudioClip release;
		public AudioClip landed;
		public AudioClip flyAwayReached;
		public AudioClip speech;
		public AudioClip[] flying;
		public AudioClip attack;
	}

	[System.Serializable]
	public class SFXCharacter
	{
		public AudioClip aim;
		public AudioClip bubbleHit;
		public AudioClip bubbleCombo;
		public AudioClip birdRescured;
	}

	[System.Serializable]
	public class SFXEnemy
	{
		public AudioClip entry;
		public AudioClip win;
		public AudioClip gContinue;
		public AudioClip die;
		public AudioClip happy;
		public AudioClip hit;
	}

	[System.Serializable]
	public class SFXOther
	{
		public AudioClip squeeze;
		public AudioClip paintSplash;
		public AudioClip heartGo;
	}

    /// <summary>
    /// The pool only grows. Sources are never removed, and a source counts as free whenever it is
    /// not playing.
    /// </summary>
    private System.Collections.Generic.List<AudioSource> audioSources = new System.Collections.Generic.List<AudioSource>();

    void Start ()
    {
        // Warms the pool so early effects do not have to instantiate objects. Each clone copies
        // mySource, so mySource must be assigned before Start runs.
        for (int i = 0; i < 25; i++)
        {
            NewSource();
        }
    }


    public void Tap()
    {
	}

	public void PlaneOpen ()
	{
		if (CanPlaySound())
		{
			mySource.PlayOneShot(sfxUI.open, 0.9f);
		}
    }

    /// <summary>
    /// Defers PlaneOpen by the given delay using a LeanTween call tied to this gameObject, so the
    /// sound check happens at play time rather than at scheduling time.
    /// </summary>
    public void PlaneOpenD (float delay = 0.2f)
    {
        LeanTween.delayedCall(gameObject, delay, PlaneOpen);
    }

    public void PlaneClose ()
    {
        if (CanPlaySound())
        {
            mySource.PlayOneShot(sfxUI.close);
        }
    }

    private bool CanPlaySound()
    {
        // The this != null test uses Unity's overloaded equality, so it also returns false after
        // the component has been destroyed, for example when a delayed call fires late.
        return this != null && mySource != null && WelrinorSingleton<WelrinorSetting>.HasInstance && WelrinorSingleton<WelrinorSetting>.Instance.userSetting.soundOn;
    }

    public static BaseManager GetInstance()
    {
        return BaseManager.Instance;
    }

	/// <summary>
	/// These overloads default to volume 1.0 and no looping, and all of them end in the private
	/// four-argument version.
	/// </summary>
	public void CreatePlayAudioObject (AudioClip aClip)
	{
		CreatePlayAudioObject(aClip, 1.0F);
	}

	public void CreatePlayAudioObject (AudioClip aClip, float vol)
	{
		CreatePlayAudioObject (aClip, vol, "AudioPlayObject", false);
	}

    public void CreatePlayAudioObject (AudioClip aClip, float vol, bool loop)
    {
        CreatePlayAudioObject (aClip, vol, "AudioPlayObject", loop);
    }

    public void CreatePlayAudioObject (AudioClip aClip, float vol, string objName)
	{
		CreatePlayAudioObject (aClip, vol, objName, false);
	}

    private AudioSource GetSource()
    {
        // Returns the first source that is not playing, in creation order. A looping source stays
        // busy until it is stopped, so it is never handed out again.
        foreach (AudioSource source in audioSources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }
        return NewSource();
    }

    private AudioSource NewSource()
    {
        // Clones the whole mySource GameObject, so each pooled source inherits its component
        // settings (such as mixer output or spatial blend). Parenting with worldPositionStays
        // false keeps the local transform.
        GameObject newAudioSource = UnityEngine.Object.Instantiate(mySource.gameObject);
        newAudioSource.transform.SetParent(this.transform, false);
        AudioSource source = newAudioSource.GetComponent<AudioSource>();
        audioSources.Add (source);
        return source;
    }

    private void CreatePlayAudioObject(AudioClip aClip, float vol, string objName, bool loop)
    {
		if(!CanPlaySound())
			return;
		
		// The null clip is rejected only after the sound check, so with sound off a null clip
		// returns silently without logging.
		if (aClip == null)
		{
			WelrinorLog.Error ("Clip is null");
			return;
		}
		
        // Assigning the clip, volume and loop flag before Play matters because a reused source
        // still carries the values from its previous sound.
        AudioSource aSource = GetSource();
		aSource.clip = aClip;
        aSource.volume = vol;
        aSource.loop = loop;
        aSource.Play();
    }
}
