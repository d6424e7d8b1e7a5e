using UnityEngine;
using Welrinor;

/// <summary>
/// The display of one rescue bird theme in the theme and unlock screens, like
/// CharacterThemeDisplayItem and DragonThemeDisplayItem. With unlockedOnly set, a bird that is
/// still locked hides itself.
/// </summary>
public class BabyBirdThemeDisplayItem : MonoBehaviour {
	public RescueBirdTheme me;
	public bool unlockedOnly = false;

	void OnEnable() {
		if (!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me)) {
			gameObject.SetActive(false);
		}
	}
}
