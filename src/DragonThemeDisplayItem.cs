/*
 * Shows one enemy theme's Spine skeleton, loading it from Resources under the enemies path when
 * there is no child skeleton. Like the character item, it hides itself on enable for locked themes
 * when unlockedOnly is set outside test mode. An optional marker object is shown while the theme
 * is locked. The static GetName maps each enemy theme to a localized string.
 */
using UnityEngine;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;
using Spine.Unity;

public class DragonThemeDisplayItem : MonoBehaviour {
	public EnemyTheme me;
	public bool unlockedOnly = false;
    public GameObject lockOnlyObj;
    public SkeletonAnimation item;
	
	void OnEnable() {
		if (!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me)) {
			gameObject.SetActive(false);
		} else {
			Validate();
        }

        // This still runs after the object deactivates itself above, so the marker state is
        // updated either way.
        if(lockOnlyObj != null) lockOnlyObj.SetActive(!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me));
    }

	private void Validate(){
		if (item == null) {
			item = GetComponentInChildren<SkeletonAnimation> ();
		}
		if (item == null) {
			GameObject go = (GameObject)Instantiate(Resources.Load(GetPath()));
			go.transform.SetParent(transform, false);
			// Looks only on the prefab root, so the skeleton must sit there.
			item = go.GetComponent<SkeletonAnimation>();
		}
	}
	
	private string GetPath(){
		return "CharacterUI/Enemies/" + me.ToString ();
	}

	public static string GetName(EnemyTheme me) {
		switch (me) {
		case EnemyTheme.Minion_First: return TextStrings.Get(rowIds.ID_MINION1);
		case EnemyTheme.Minion_Second: return TextStrings.Get(rowIds.ID_MINION2);
		case EnemyTheme.Minion_Third: return TextStrings.Get(rowIds.ID_MINION3);
		case EnemyTheme.MiniBoss: return TextStrings.Get(rowIds.ID_MINI_BOSS);
		case EnemyTheme.Boss: return TextStrings.Get(rowIds.ID_DRAGON_BOSS);
		case EnemyTheme.Random: return TextStrings.Get(rowIds.ID_RANDOM);
		}
		// Any unlisted theme gets an empty name.
		return string.Empty;
	}
}
