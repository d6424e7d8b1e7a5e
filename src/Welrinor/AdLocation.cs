/*
 * The places where AdvLocationManager may show an interstitial.
 */
namespace Welrinor {
	public enum AdLocation {
		MENU_SCREEN,
		MAP_FORCE,
		SPIN_WHEEL,
		QUEST_COMPLETE,
		LOCAL_GIFT
	}
}
