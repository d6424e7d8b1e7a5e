/*
 * A map button that opens the spin wheel, locked until level 15 unless AppConfig.TEST is set.
 * OnEnable applies the lock or unlock material to every Image, enables the rotation only when
 * unlocked with spins owned, and disables the button while locked. When unlocked, it grants a free
 * spin if the shared 24-hour event is ready and keeps the rotation in step with the spin count
 * through SpinsChanged. OnClick creates SpinWheelUI from Resources on first use and shows it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Welrinor;

public class SpinWheelButton : CancelAutoPlayButton {
	public GiftUI giftUI;
	public Transform parent;

    [SerializeField]
    private RotatingBackground rotatingAnim;
    [SerializeField]
    private Material unlockMaterial;
    [SerializeField]
    private Material lockMaterial;

	private SpinWheelUI spinWheelUI;
	private string resourceName = "SpinWheelUI";

    void OnEnable() {
        base.OnEnable();
        // For example, MaxLevelUnlocked 14 gives locked and 15 gives unlocked.
        var isLocked = !AppConfig.TEST && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < 15;
        var images = new List<Image>(GetComponentsInChildren<Image>(true));
        // GetComponent returns null when this object has no Image, which the null check in the
        // loop skips.
        images.Add(GetComponent<Image>());
        images.ForEach(x => {
            if (x != null) {
                x.material = isLocked ? lockMaterial : unlockMaterial;
            }
        });
        rotatingAnim.enabled= !isLocked && ItemManager.Spins > 0;
        button.enabled      = !isLocked;

        // While locked, no spin is granted and no handler is subscribed.
        if(isLocked)    return;

        CheckAddSpin();
        // Removing before adding leaves exactly one subscription even if OnEnable runs more than
        // once.
        ItemManager.SpinsChanged -= Check;
        ItemManager.SpinsChanged += Check;
        Check();
    }

    void OnDisable() {
        base.OnDisable();
        ItemManager.SpinsChanged -= Check;
    }

    void CheckAddSpin() {
        // Uses SpinWheelUI's event key and hours, so this button and the wheel screen share one
        // free-spin timer.
        if (WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(SpinWheelUI.MY_EVENT_KEY, true)) {
            WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(SpinWheelUI.MY_EVENT_KEY, SpinWheelUI.MY_EVENT_HOURS);
            WelrinorSingleton<ItemManager>.Instance.AddSpin(1, true);
        }
    }

    void Check() {
        rotatingAnim.enabled= ItemManager.Spins > 0;
        if (!rotatingAnim.enabled) {
            // With no spins left, the rotation is reset to zero so the idle button is not left
            // tilted.
            rotatingAnim.transform.localEulerAngles = Vector3.zero;
        }
    }

	protected override void OnClick(){
        base.OnClick();
        WelrinorSingleton<Welrinor.WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapSpinWheel", -1);
        float delay = 0f;
        if (spinWheelUI == null) {
            var obj = Instantiate(Resources.Load(resourceName)) as GameObject;
            obj.name = resourceName;
            obj.transform.SetParent(parent, false);
            obj.SetActive(false);
            spinWheelUI = obj.GetComponent<SpinWheelUI>();
            // The 0.25 second delay applies only to the click that creates the wheel; later clicks
            // show it at once.
            delay = 0.25f;
        }
        LeanTween.delayedCall(gameObject, delay, () => spinWheelUI.Show());
	}
}
