/*
 * Runs a sale countdown whose start time and length are static, so a countdown begun by one
 * instance carries over to later ones. StartCounter resumes a running countdown or starts a new
 * random-length one. Each update shows the remaining time and, at zero, closes the tween and fires
 * onDurationComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using Welrinor;

public class PackSaleFooter : WelrinorUpdater
{
	[SerializeField]
	private WelrinorText saleText;

	[SerializeField]
	private TweenMe tweenMe;

	[SerializeField]
	private UnityEvent onDurationComplete;


	static private float startTime;
	static private float duration;
	
	private const int MIN_MINS = 3;
	private const int MAX_MINS = 10;

	static private bool durationComplete = true;
	
	private float Duration
	{
		get
		{
			// Integer Random.Range excludes its upper bound, so this gives 3 to 9 minutes, which
			// is 180 to 540 seconds.
			return Random.Range(3, MAX_MINS) * 60;
		}
	}

	void Start()
	{
		StartCounter();
	}

	void OnDisable()
	{
		base.OnDisable();
		isRunning = false;
	}

	bool isRunning;
	float currentTime;
	
	protected override void WelrinorUpdate ()
	{
		base.WelrinorUpdate ();
		if(isRunning)
		{
			currentTime = Mathf.Min(Time.unscaledTime - startTime, duration);

			saleText.Set(string.Format("{0} {1:00} : {2:00}", TextStrings.Get(Google2u.Localization.rowIds.ID_SPECIAL_DEAL), (int)(duration - currentTime) / 60, (int)(duration - currentTime) % 60));

			if(currentTime == duration)
			{
				tweenMe.Close();

				onDurationComplete.Invoke();
				durationComplete = true;

				isRunning = false;
			}
		}
	}

	public void StartCounter()
	{
		// The statics start at zero, so the first call sees 0 == 0 and begins fresh. With duration
		// 300 started at 100 and now at 250, 150 s remain and the old start time is kept.
		durationComplete = (Mathf.Min(Time.unscaledTime - startTime, duration) == duration);
		startTime = durationComplete ? Time.unscaledTime : startTime;
		StartCounter(durationComplete ? Duration : duration);
	}
	
	void StartCounter(float d)
	{
		gameObject.SetActive(true);
		duration = d;
		isRunning = true;
		currentTime = 0;
		durationComplete = false;
		
		tweenMe.Show(null);
	}
}
