using System;
using UnityEngine;
using Welrinor;

/// <summary>
/// The tweener of a popup panel. It shows and closes like TweenMe; a popup that reports to the
/// frost overlay gets the dimmed backdrop behind it while it is open. Close() also switches the
/// panel off at the end, while CloseWithoutDisable leaves it active, e.g. to load its content.
/// </summary>
public class PlaneTweener : TweenMe {

	public bool ReportToFrostOverlay = true;

	public new void Show(Action onComplete = null) {
		base.Show(onComplete);

		// The overlay is a scene object; without one the panel shows alone.
		if (ReportToFrostOverlay && WelrinorSingleton<FrostOverlay>.HasInstance) {
			WelrinorSingleton<FrostOverlay>.Instance.ReportOpen(transform);
		}
	}

	public new void Close() {
		CloseDisable();
	}

	public new void CloseDisable() {
		Close(() => {
			if (this != null) {
				gameObject.SetActive(false);
			}
		});
	}

	public void CloseWithoutDisable() {
		Close(null);
	}

	public new void Close(Action onClose) {
		if (this == null) {
			return;
		}

		if (WelrinorSingleton<FrostOverlay>.HasInstance) {
			WelrinorSingleton<FrostOverlay>.Instance.ReportClose(transform);
		}
		base.Close(onClose);
	}
}
