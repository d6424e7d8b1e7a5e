/*
 * Refreshes the life counter, heart icon and timer label on every update tick, using ItemManager
 * and the life-timer event. During infinite life it shows the remaining infinite time plus either
 * the infinite icon or the infinity symbol. Otherwise it shows the life count and either the full
 * label or the countdown to the next life, crediting any lives the timer has earned.
 */
using UnityEngine;
using Welrinor;

public class LifeTimer : WelrinorUpdater {

	public WelrinorText lifeCountText;
	public UnicodeManualText lifeTimerText;

	public UnityEngine.UI.Image heartIcon;
	
	const string INFINITY = "∞";

	string EVENT_LIFE_TIMER{
		get{ return "ItemManager.EVENT_LIFE_TIMER"; }
	}

	bool isFull;

	public UnityEngine.UI.Image infiniteImg;

	public Sprite normalIcon;
	public Sprite infiniteIcon;


	void AddLifesFromTimer()
	{
		int result = WelrinorEventManager.Instance.GetReadyCount(EVENT_LIFE_TIMER);
		if(result > 0)
		{
			WelrinorSingleton<ItemManager>.Instance.AddLife(result, true, false);
		}
	}

	protected override void WelrinorUpdate ()
	{
		base.WelrinorUpdate ();

		if(WelrinorSingleton<ItemManager>.Instance.HasInfiniteLife)
		{
			// don't show event timer
			
			lifeTimerText.SetPlain(WelrinorSingleton<ItemManager>.Instance.GetInfiniteTimeRemaining().ToWelrinorString());
			// The infinite icon replaces the heart only when both images are assigned. Otherwise
			// the count label shows the infinity symbol instead.
			if(heartIcon != null && infiniteIcon != null){
				
				if(infiniteImg != null){
					infiniteImg.gameObject.SetActive(true);
				}

				heartIcon.sprite = infiniteIcon;
				if(lifeCountText != null){
					lifeCountText.Set(string.Empty);
				}
			}
			else if(lifeCountText != null)
			{
				// show infinite symbol
				lifeCountText.Set(INFINITY);
			}

			
		}
		else
		{
			if(heartIcon != null && normalIcon != null){
				heartIcon.sprite = normalIcon;
			} 
			
			if(lifeCountText != null)
			{
				lifeCountText.Set(WelrinorSingleton<ItemManager>.Instance.GetLife().ToString());
				
				if( infiniteImg != null){
					infiniteImg.gameObject.SetActive(false);
				}
			}

			if(WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
			{
				lifeTimerText.SetUnicode(TextStrings.Get(Google2u.Localization.rowIds.ID_FULL));
				isFull = true;
			}
			else
			{
				// The event is reset only on the first tick after lives drop below full, so the
				// countdown restarts from that moment.
				if(isFull)
				{
					isFull = false;
					WelrinorSingleton<WelrinorEventManager>.Instance.ResetEvent(EVENT_LIFE_TIMER);
				}

				// Earned lives are added before the remaining time is read, so the label counts
				// toward the life that is still pending.
				AddLifesFromTimer();

				lifeTimerText.SetPlain(WelrinorSingleton<WelrinorEventManager>.Instance.GetTimeRemaining(EVENT_LIFE_TIMER).ToWelrinorString());
			}
		}


	}
}
