/*
 * Shows progress toward the next timed bonus listed in TimelyEventsManager.BonusEventInfo for
 * bonusEvent. Update rereads the entry through Refresh every frame, fills the image by the elapsed
 * fraction and prints the remaining time. Once time runs out, it fills the image and activates the
 * listed objects, or writes "Ready" when there are none. Start queues a pass after the first frame
 * that prunes destroyed objects from the list and drops the list when it ends up empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Obsolete("Not using")]
public class BonusFillUI : MonoBehaviour
{
	public TimelyEventsManager.BonusEvents bonusEvent;

	public bool CheckForDestroyedObjects = true;

	public Image image;

	public Text text;

	public Button interactiveButton;

	public List<GameObject> animatedObjToActivate;

	private DateTime fireTime;

	private bool bonusReady;

	private float totalSeconds;

	private void OnEnable()
	{
		Refresh();
	}

	private void Start()
	{
		if (CheckForDestroyedObjects)
		{
			StartCoroutine(CheckNullListCoroutine());
		}
	}

	private IEnumerator CheckNullListCoroutine()
	{
		yield return new WaitForEndOfFrame();
		if (animatedObjToActivate != null)
		{
			animatedObjToActivate.RemoveAll((GameObject item) => item == null);
			if (animatedObjToActivate.Count == 0)
			{
				animatedObjToActivate = null;
			}
		}
	}

	public void Refresh()
	{
		// An enum value of 0 counts as no event: the error is logged and the component disabled.
		if (bonusEvent != 0)
		{
			if (bonusEvent != 0)
			{
				fireTime = TimelyEventsManager.BonusEventInfo[(int)bonusEvent].nextTime;
				// The stored delay is scaled by 3600; a value of 4 gives 14400 s, so with 3600 s
				// left the fill is 1 - 3600/14400 = 0.75.
				totalSeconds = TimelyEventsManager.BonusEventInfo[(int)bonusEvent].refreshDelayInSeconds * 60f * 60f;
			}
			if (totalSeconds < 0f)
			{
				WelrinorLog.Error(base.gameObject.name + " totalSeconds <= 0.");
				base.enabled = false;
			}
		}
		else
		{
			WelrinorLog.Error(base.gameObject.name + " Only one event should be set.");
			base.enabled = false;
		}
	}

	private void Update()
	{
		float secondsLeft = 0f;
		Refresh();
		if (bonusEvent != 0)
		{
			secondsLeft = (float)fireTime.Subtract(UnbiasedTime.Instance.UtcNow()).TotalSeconds;
		}
		if (secondsLeft > 0f)
		{
			bonusReady = false;
			if (image != null)
			{
				image.fillAmount = 1f - secondsLeft / totalSeconds;
			}
			if (animatedObjToActivate != null)
			{
				foreach (GameObject item in animatedObjToActivate)
				{
					if (item != null)
					{
						item.SetActive(false);
					}
					else
					{
						StartCoroutine(CheckNullListCoroutine());
						bonusReady = true;
					}
				}
			}
			if (text != null)
			{
				text.text = new TimeSpan(0, 0, (int)secondsLeft).ToWelrinorString();
			}
		}
		else if (!bonusReady)
		{
			// bonusReady makes this branch run once per expiry; a destroyed list entry clears it
			// again, so the branch repeats after the list is pruned.
			bonusReady = true;
			if (image != null)
			{
				image.fillAmount = 1f;
			}
			if (animatedObjToActivate != null)
			{
				if (text != null)
				{
					text.text = string.Empty;
				}
				foreach (GameObject item2 in animatedObjToActivate)
				{
					if (item2 != null)
					{
						item2.SetActive(true);
					}
					else
					{
						StartCoroutine(CheckNullListCoroutine());
						bonusReady = false;
					}
				}
			}
			else if (text != null)
			{
				text.text = "Ready";
			}
		}
	}
}
