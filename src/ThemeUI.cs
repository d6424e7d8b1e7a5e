/*
 * Singleton theme screen that pages through fixed lists of characters, rescue birds, enemies and
 * animals, one tab at a time. ShowTheme clears the item view, selects a tab through TabClicked and
 * tweens the plane in. Next and Prev shift a shared index, which ShowItem wraps into the current
 * tab's array before calling the matching Set overload. Each Set writes the name, the lock text
 * and the select markers. Locked characters also get a fill value for the unlock material, based
 * on progress from the previous character's unlock level to this one's. SelectClicked applies the
 * shown character or enemy theme and then redraws.
 */
using UnityEngine;
using Welrinor;
using rowIds = Google2u.Localization.rowIds;
using UnityEngine.UI;
using Spine.Unity;

public class ThemeUI : WelrinorSingletonSafe<ThemeUI> {
    [System.Serializable]
    public class CharacterLockedIcons {
        public Sprite plrCharacter_1;
        public Sprite plrCharacter_2;
        public Sprite plrCharacter_3;
        public Sprite plrCharacter_4;
    }

    public enum TabType {
		NONE,
		CHARACTER,
		BABY_BIRD,
		DRAGON,
		ANIMALS
	}

	public PlaneTweener themePlane;
	public WelrinorText tabText;
	public Image lockedImg;

	public WelrinorText nameText;
	public WelrinorText lockDesc;

	public GameObject lockObj;
	public GameObject selectObj;
	public GameObject selectedObj;

    public CharacterLockedIcons characterLockedIcon;
    public CharacterLockedIcons characterUnlockedIcon;

	public TabType selectedTab;
	/// <summary>
	/// Position in the current tab's order array; it can briefly be -1 or one past the end until
	/// ShowItem wraps it.
	/// </summary>
	int index;

	/// <summary>
	/// Cached on the first TabClicked and includes inactive children.
	/// </summary>
	private TabButton[] tabButtons;

	/// <summary>
	/// Display order for each tab; ShowItem and SelectClicked both read the entry at index, so the
	/// shown item and the applied item match.
	/// </summary>
	private CharacterTheme[] characterOrder = new CharacterTheme[]{CharacterTheme.Random, CharacterTheme.PlrCharacter_1, CharacterTheme.PlrCharacter_2, CharacterTheme.PlrCharacter_3, CharacterTheme.PlrCharacter_4};
	private RescueBirdTheme[] babyBirdOrder = new RescueBirdTheme[] {RescueBirdTheme.FlyAway_Bird_Pink, RescueBirdTheme.Attacking_Bird_First, RescueBirdTheme.FlyAway_Bird_Blue, RescueBirdTheme.FlyAway_Bird_Green, RescueBirdTheme.FlyAway_Bird_Yellow, RescueBirdTheme.Attacking_Bird_Second, RescueBirdTheme.FlyAway_Bird_Purple, RescueBirdTheme.FlyAway_Bird_Red};
	private EnemyTheme[] dragonOrder = new EnemyTheme[]{EnemyTheme.Random, EnemyTheme.Minion_First, EnemyTheme.Minion_Second, EnemyTheme.Minion_Third, EnemyTheme.MiniBoss, EnemyTheme.Boss};
	private Animals[] animalsOrder = new Animals[]{Animals.AniObsolete3, Animals.Bg_Creature_2, Animals.AniObsolete4, Animals.Bg_Creature_1, Animals.AniObsolete1, Animals.AniObsolete2, Animals.Bg_Creature_3, Animals.Bg_Creature_4};

    public Image unlockImg;
    [SerializeField] private Material unlockImgMat;
    [SerializeField] private GameObject shadow;
    [SerializeField] private AnimationCurve unlockFillCurve;

    /// <summary>
    /// Last value written to the unlock material's _Fill property.
    /// </summary>
    private float unlockFloatValue;

    [SerializeField] private WelrinorPivot welrinorPivot;
    [SerializeField] private SkeletonGraphic skeletonGraphicsAnim;
    [SerializeField] private RandomCharacterThemeDisplay randomChar;

    void Awake() {
        base.Awake();
        // The pivot is applied before the plane is hidden for its first show.
        GetComponent<RectTransform>().pivot = welrinorPivot.ToVector2();
        themePlane.gameObject.SetActive(false);
    }

    public void Show() {
		ShowTheme(TabType.CHARACTER);
	}

	public void ShowTheme(TabType tabType) {
        ShowItemClose();

        // Unity's comparison is false once this component has been destroyed, and tab setup is
        // then skipped.
        if (this != null)
            TabClicked(tabType);

		themePlane.Show(null);
	}

	public void Close() {
		// The character holder is hidden before the plane closes, so it does not stay visible over
		// the closing plane.
		skeletonGraphicsAnim.transform.parent.gameObject.SetActive(false);

		themePlane.Close();
	}

	public void TabClicked(TabType newType) {
		tabText.Set(GetName(newType));
		selectedTab = newType;
		// Every tab switch starts again at the first entry.
		index = 0;

		ShowItem();

		if(tabButtons == null) {
			tabButtons = GetComponentsInChildren<TabButton>(true);
		}
		foreach(TabButton tb in tabButtons) {
			if(tb != null) {
				// Each switch reactivates all tab buttons and tells them which tab is now
				// selected.
				tb.gameObject.SetActive(true);
				tb.TabValueChanged(newType);
			}
		}
	}

	public static string GetName(TabType tabType) {
		switch(tabType) {
		case TabType.CHARACTER: return TextStrings.Get(rowIds.ID_CHARACTER);
		case TabType.BABY_BIRD: return TextStrings.Get(rowIds.ID_BUBBLE_BIRD);
		case TabType.DRAGON: return TextStrings.Get(rowIds.ID_DRAGON);
		case TabType.ANIMALS: return TextStrings.Get(rowIds.ID_SPY);
		}
		return string.Empty;
	}

	public void Next() {
		++index;
		ShowItem();
	}

	public void Prev() {
		--index;
		ShowItem();
	}

    void ShowItemClose() {
        skeletonGraphicsAnim.transform.parent.gameObject.SetActive(false);
        randomChar.gameObject.SetActive(false);
        lockObj.SetActive(false);
        selectedObj.SetActive(false);
        selectObj.SetActive(false);
        lockedImg.gameObject.SetActive(false);
        nameText.Set(string.Empty);
    }

	void ShowItem() {
		// The button sound plays on every redraw, including the first draw after a tab switch and
		// after a select.
		WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.button, 0.3f);
        ShowItemClose();

        if (selectedTab == TabType.CHARACTER) {
			// Adding Length before the modulo handles a single step below zero. With 5 characters,
			// Prev from 0 gives -1, and (-1 + 5) % 5 = 4, the last entry. Next from 4 gives (5 +
			// 5) % 5 = 0.
			index = (index + characterOrder.Length) % characterOrder.Length;
			Set(characterOrder[index]);
		}
		else if (selectedTab == TabType.BABY_BIRD) {
			index = (index + babyBirdOrder.Length) % babyBirdOrder.Length;
			Set(babyBirdOrder[index]);
		}
		else if (selectedTab == TabType.DRAGON) {
			index = (index + dragonOrder.Length) % dragonOrder.Length;
			Set(dragonOrder[index]);
		}
		else if (selectedTab == TabType.ANIMALS) {
			index = (index + animalsOrder.Length) % animalsOrder.Length;
			Set(animalsOrder[index]);
		}
	}

	void Set(CharacterTheme myTheme) {
        nameText.Set(Extensions.GetName(myTheme).ValidateRTL());
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme)) {
            lockedImg.gameObject.SetActive(false);
            selectObj.SetActive(true);
            shadow.SetActive(false);

            // Random has no single skeleton, so the random display is refreshed instead.
            if (myTheme == CharacterTheme.Random)
                randomChar.Refresh();
            else
                SetUnlockedCharacter(myTheme, true);

            selectedObj.SetActive(myTheme == WelrinorSingleton<BubbleThemeManager>.Instance.charTheme);
            // Exactly one of the selected marker and the select button shows, depending on whether
            // this is the current character.
            selectObj.SetActive(!(myTheme == WelrinorSingleton<BubbleThemeManager>.Instance.charTheme));
        } else {
            lockObj.SetActive(true);
            lockedImg.sprite = GetSprite(myTheme);
            this.unlockImg.sprite = GetSprite(myTheme, false);
            lockedImg.gameObject.SetActive(true);
            shadow.SetActive(true);
            // The label starts as the bare level text and gets the unlock level appended only when
            // the map has an entry for this theme.
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.ContainsKey(myTheme)) {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[myTheme]);
            }

            //Handle unlock fill
            int prevUnlockValue = GetPrevCharacterLevel(myTheme);
            // Reached for every locked character, so the map must contain that character;
            // GetPrevCharacterLevel reads the same entry.
            int curUnlockValue = WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[myTheme];
            float levelTotal = (float)(curUnlockValue - prevUnlockValue);
            float curLevelCompleted = (float)(WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked - prevUnlockValue);
            // Example: previous unlock level 10, this one 20, highest level reached 15. levelTotal
            // is 10, curLevelCompleted is 5, and the curve is evaluated at 0.5.
            unlockFloatValue = unlockFillCurve.Evaluate(curLevelCompleted / levelTotal);
            unlockImgMat.SetFloat("_Fill", unlockFloatValue);
        }
    }

    /// <summary>
    /// Returns the highest unlock level in the map that is strictly below the given character's
    /// level, or 0 if none is. For example, with levels {5, 12, 20} and a current level of 20 the
    /// result is 12.
    /// </summary>
    int GetPrevCharacterLevel(CharacterTheme curChar) {
        int curCharLevel = WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap[curChar];
        int max = 0;
        foreach(int lvl in WelrinorSingleton<UnlockManager>.Instance.characterThemeUnlockMap.Values) {
            if(lvl >= max && lvl < curCharLevel) {
                max = lvl;
            }
        }
        return max;
    }

	/// <summary>
	/// Only the four playable characters have icons; any other theme logs an error and falls back
	/// to the first locked icon.
	/// </summary>
	Sprite GetSprite(CharacterTheme me, bool locked = true) {
		switch(me) {
		case CharacterTheme.PlrCharacter_1: return locked ? characterLockedIcon.plrCharacter_1 : characterUnlockedIcon.plrCharacter_1;
        case CharacterTheme.PlrCharacter_2: return locked ? characterLockedIcon.plrCharacter_2 : characterUnlockedIcon.plrCharacter_2;
        case CharacterTheme.PlrCharacter_3: return locked ? characterLockedIcon.plrCharacter_3 : characterUnlockedIcon.plrCharacter_3;
        case CharacterTheme.PlrCharacter_4: return locked ? characterLockedIcon.plrCharacter_4 : characterUnlockedIcon.plrCharacter_4;
		}
        WelrinorLog.Error("TabManager: Unlock Character: " + me);
        return characterLockedIcon.plrCharacter_1;
	}

	/// <summary>
	/// Birds, enemies and animals are drawn by CharactersUI whether locked or not; birds and
	/// animals never show a select marker.
	/// </summary>
	void Set(RescueBirdTheme myTheme) {
        nameText.Set(Extensions.GetName(myTheme).ValidateRTL());
        if (!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme)) {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap.ContainsKey(myTheme)) {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.babyBirdThemeUnlockMap[myTheme]);
            }
		}
		WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
	}

	void Set(EnemyTheme myTheme) {
        nameText.Set(Extensions.GetName(myTheme).ValidateRTL());
        if (!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme)) {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap.ContainsKey(myTheme)) {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.dragonThemeUnlockMap[myTheme]);
            }
		} else {
			// The current enemy shows the selected marker; any other unlocked enemy shows the
			// select button.
			if(myTheme == WelrinorSingleton<BubbleThemeManager>.Instance.dragTheme) {
				selectedObj.SetActive(true);
			} else {
				selectObj.SetActive(true);
			}
		}
		WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
	}

	void Set(Animals myTheme) {
        nameText.Set(Extensions.GetName(myTheme).ValidateRTL());
        if (!WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(myTheme)) {
            lockObj.SetActive(true);
            lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL));
            if (WelrinorSingleton<UnlockManager>.HasInstance && WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap != null && WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap.ContainsKey(myTheme)) {
                lockDesc.Set(TextStrings.Get(rowIds.ID_LEVEL) + " " + WelrinorSingleton<UnlockManager>.Instance.animalUnlockMap[myTheme]);
            }
		}
		WelrinorSingletonSafe<CharactersUI>.Instance.Show(myTheme);
	}

	/// <summary>
	/// Only characters and enemies can be applied; any other tab logs an error. ShowItem then
	/// redraws so the markers reflect the new choice.
	/// </summary>
	public void SelectClicked() {
		if(selectedTab == TabType.CHARACTER) {
			WelrinorGoogleAnalytics.Instance.SendEventHit("Button", "ThemeCharacterSelected", characterOrder[index].ToString());
			WelrinorSingleton<BubbleThemeManager>.Instance.SetTheme(characterOrder[index]);
		} else if(selectedTab == TabType.DRAGON) {
			WelrinorGoogleAnalytics.Instance.SendEventHit("Button", "ThemeDragonSelected", dragonOrder[index].ToString());
			WelrinorSingleton<BubbleThemeManager>.Instance.SetTheme(dragonOrder[index]);
		}
        else {
			WelrinorLog.Error("Unknown tab: " + selectedTab + " pressing select button");
        }

		ShowItem();
	}

    /// <summary>
    /// Hides the holder, swaps in the skeleton data from SpineLoader and loops "Idle" on track 0.
    /// The holder is then shown through its TweenMe effect or simply activated.
    /// </summary>
    public void SetUnlockedCharacter(CharacterTheme characterTheme, bool showTweenEffect) {
        skeletonGraphicsAnim.transform.parent.gameObject.SetActive(false);
        skeletonGraphicsAnim.skeletonDataAsset = WelrinorSingletonSafe<SpineLoader>.Instance.GetSkeletonData(characterTheme);
        // A forced reinitialization makes the newly assigned data asset take effect.
        skeletonGraphicsAnim.Initialize(true);
        skeletonGraphicsAnim.AnimationState.SetAnimation(0, "Idle", true);

        if (showTweenEffect)
            skeletonGraphicsAnim.transform.parent.gameObject.GetComponent<TweenMe>().Show(null);
        else
            skeletonGraphicsAnim.transform.parent.gameObject.SetActive(true);
    }
}
