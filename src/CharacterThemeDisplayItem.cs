/*
 * Shows one character theme's Spine skeleton inside a UI. On enable it hides itself when it is
 * marked unlocked-only and the theme is still locked, unless test mode is on. Otherwise Validate
 * finds a child SkeletonAnimation, or loads a prefab from Resources by the theme's enum name and
 * parents it here. Show places the skeleton's parent at the position and scale for the Theme or
 * Unlock UI, then runs the TweenMeNonUI show effect.
 */
using UnityEngine;
using Spine.Unity;
using Welrinor;

public class CharacterThemeDisplayItem : MonoBehaviour {
	public CharacterTheme me;
	public bool unlockedOnly = false;
	public SkeletonAnimation item;

	#region UnlockUI
	[UnityEngine.Header("Position and Scale for UnlockUI")]
	[SerializeField] private Vector3 positionUnlockUI;
	[SerializeField] private Vector3 scaleUnlockUI;
	#endregion

	#region ThemeUI
	[UnityEngine.Header("Position and Scale for ThemeUI")]
	[SerializeField] private Vector3 positionThemeUI;
	[SerializeField] private Vector3 scaleThemeUI;
	#endregion

	void OnEnable() {
		// In test builds the lock check is skipped, so the item always stays active.
		if (!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me)) {
			gameObject.SetActive(false);
		} else {
			Validate();
        }
	}

	public string GetName() {
        return Extensions.GetName(me);
    }

    public int GetMyUnlockLevel() {
        // Returns 0 when the manager, its map or an entry for this theme is absent.
        if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.ContainsKey(me)) {
            return WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[me];
        }
        return 0;
    }

	public void Validate() {
		if (item == null) {
			item = GetComponentInChildren<SkeletonAnimation>();
		}
		if (item == null) {
			GameObject go = (GameObject)Instantiate(Resources.Load(GetPath()));
			// Passing false keeps the prefab's local transform relative to this object.
			go.transform.SetParent(transform, false);
			item = go.GetComponentInChildren<SkeletonAnimation>();
		}
	}

	#region UnlockUI
	public void SetCharacterPositionAndScale(bool isThemeUI) {
		Validate ();
		// Moves the skeleton's parent, so the skeleton must sit below some holder object.
		item.transform.parent.localPosition = isThemeUI ? positionThemeUI : positionUnlockUI;
		item.transform.parent.localScale = isThemeUI ? scaleThemeUI : scaleUnlockUI;
	}
	#endregion

	public void Show(bool isThemeUI) {
		SetCharacterPositionAndScale (isThemeUI);

		GetComponent<TweenMeNonUI>().Show(null);
	}

	private string GetPath(){
		return "CharacterUI/Players/" + me.ToString ();
	}
}
