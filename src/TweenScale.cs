/*
 * Tweens local scale between from and to along animCurve. StartTween plays from to to and
 * ReverseTween plays to to from; each snaps to its starting scale at once and runs onComplete at
 * the end. Overloads that take a duration store it for later calls, and DelayTween waits before a
 * forward tween.
 */
using UnityEngine;
using System.Collections;

public class TweenScale : MonoBehaviour
{
	[SerializeField]
	private Vector3 from;
	
	[SerializeField]
	private Vector3 to;
	
	[SerializeField]
	private float duration = 0.5f;
	
	[SerializeField]
	private AnimationCurve animCurve;
	
	[SerializeField]
	private bool isTweening;
	
	[SerializeField]
	private bool showOnEnable;
	
	Vector3 start;
	Vector3 end;
	float startTime;
	float factor;
	
	[SerializeField]
	private System.Action onComplete;

    public bool IsTweening
    {
        get { return isTweening; }
    }

    void Start()
	{
		// Start uses Time.time, the same clock Update measures against, so an
		// Inspector-set isTweening begins from a matching start time.
		startTime = Time.time;
	}

    private void OnEnable()
    {
        if (showOnEnable)
        {
            // With showOnEnable set, every enable restarts the forward tween with a callback that
            // only logs.
            StartTween(()=> {
                Debug.Log("OnEnable");
            });
        }
    }

    void Update ()
	{
		if(isTweening)
		{
			// Clamping keeps the curve input within 0 to 1 and makes the equality below hold on
			// the final frame. With duration 0.5, after 0.25 s the curve is read at 0.5.
			float currentTime = Mathf.Min(Time.time - startTime, duration);
			factor = animCurve.Evaluate(currentTime / duration);
			transform.localScale = start * (1 - factor) + end * factor;
			
			if( currentTime == duration ) 
			{
				transform.localScale = start * (1 - factor) + end * factor;
                isTweening = false;
				
				if( onComplete != null ) onComplete();
			}
		}
	}
	
	public void StartTween(Vector3 start, Vector3 end, float duration, System.Action callback = null)
	{
		from = start;
		to = end;
		this.duration = duration;
		
		StartTween( callback );
	}
	
	public void StartTween(float duration, System.Action callback = null)
	{
		this.duration = duration;
		StartTween( callback );
	}
	
	public void StartTween(System.Action callback = null)
	{
		start = from;
		end = to;
		transform.localScale = from;
		onComplete = callback;
        isTweening = true;
        startTime = Time.time;
    }
    
    public void StartTween()
    {
        StartTween(null);
    }
	
	public void ReverseTween(float duration, System.Action callback = null)
	{
		this.duration = duration;
		ReverseTween( callback );
	}
	
	public void ReverseTween(System.Action callback = null)
	{
		start = to;
		end = from;
		transform.localScale = start;
		onComplete = callback;
        isTweening = true;
        startTime = Time.time;
    }

	public void DelayTween(float delaySecond, System.Action callback = null)
	{
		onComplete = callback;
		StartCoroutine(Delay(delaySecond));
	}

	IEnumerator Delay (float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// The callback is read from the field when the wait ends, so a StartTween or ReverseTween
		// during the delay replaces the one DelayTween stored.
		StartTween(onComplete);
	}
}
