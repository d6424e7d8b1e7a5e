/*
 * Tracks how many of each boost the player owns, which boosts are picked before a level, and how
 * those picks are awarded and spent. The owned counts live in boostPurchased, which is loaded
 * lazily through Check and saved to ObscuredPrefs as JSON. The picks gather in preLevelBoosts
 * through TogglePreLevelBoost and AddFreeAwardedBoost. MarkPreLevelBoostUsed spends them, and the
 * coroutine started by LevelStarted awards them and then clears the list. So spending has to run
 * before that coroutine finishes, or there is nothing left to spend. BoostChanged fires after each
 * change to the counts.
 */
using UnityEngine;
using Welrinor;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Google2u;
using Newtonsoft.Json;
using System;

public class BoostManager : WelrinorSingleton<BoostManager> {
    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers does not throw.
    /// </summary>
    public static Action BoostChanged = () => { };
    private const string PP_KEY = "ppKeyBoostPurchased";
    /// <summary>
    /// Maps each boost type to its owned count. It is null until Initialize runs.
    /// </summary>
    public Dictionary<BoostType, int> boostPurchased;

    /// <summary>
    /// Holds the boosts chosen for the next level, with no duplicates, because both adders check
    /// Contains first.
    /// </summary>
    private List<BoostType> preLevelBoosts = new List<BoostType>();

    /// <summary>
    /// Touch input stays off for the whole sequence, so the player cannot act while boosts are
    /// being applied. It is switched back on even when nothing was picked.
    /// </summary>
    private IEnumerator AwardPreLevelBoosters(float spawnDelay) {

        // The boost this level unlocks is passed to AwardBoost as a flag, so the dialog can treat
        // that one differently.
        var levelBooster = WelrinorSingleton<UnlockManager>.Instance.ToUnlockBoost(GlobalData.GetCurrentLevel());

        var index = 0;

        WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = false;

        if (preLevelBoosts.Count > 0) {
            // Sorting by enum value fixes the award order, whatever order the player picked in.
            preLevelBoosts.Sort();
            yield return new WaitForSeconds(spawnDelay);

            while (index < preLevelBoosts.Count) {
                var boost = preLevelBoosts[index];

                WelrinorSingletonSafe<BoostDialogUI>.Instance.AwardBoost(boost, levelBooster == boost);
                // Each type waits differently before the next award. Arrow waits a fixed 1.5 s.
                // PlusBalls and DoubleScore wait until the gameplay controller reports the effect
                // is done, then pause briefly. Any other type goes on at once.
                if (boost == BoostType.Arrow) {
                    yield return new WaitForSeconds(1.5f);
                } 
                else if (boost == BoostType.PlusBalls) {
                    yield return new WaitUntil(WelrinorSingletonScene<GameplayController>.Instance.IsPlusBubblePowerComplete);
                    yield return new WaitForSeconds(0.5f);
                } 
                else if (boost == BoostType.DoubleScore) {
                    yield return new WaitUntil(WelrinorSingletonScene<GameplayController>.Instance.HasDoubleScore);
                    yield return new WaitForSeconds(1.5f);
                } 
                index++;
            }
        }

        WelrinorSingletonScene<GameplayController>.Instance.IsGameTouchActive = true;
        BoostChanged();
        // Clearing here means the next level starts with no picks.
        preLevelBoosts.Clear();
    }

    /// <summary>
    /// Defaults to a 0.25 s pause before the first award.
    /// </summary>
    public void LevelStarted(float spawnDelay = 0.25f) {
        StartCoroutine(AwardPreLevelBoosters(spawnDelay));
    }

    /// <summary>
    /// A boost that is not a pre-level boost is logged as an error and reported as not selected.
    /// </summary>
    public bool IsPreLevelBoostActivated(BoostType boost){
        if(boost.IsPreLevelBoost() == false){
            WelrinorLog.Error("Asking me to activate boost : "+boost + " before level started..");
            return false;
        }else{
            return preLevelBoosts.Contains(boost);
        }   
    }

    /// <summary>
    /// Flips the boost's membership: a second call with the same boost removes it again.
    /// </summary>
    public void TogglePreLevelBoost(BoostType boost, bool addBack){
        if(boost.IsPreLevelBoost() == false){
            WelrinorLog.Error("Asking me to activate boost : "+boost + " before level started..");
            return;
        }

        if(preLevelBoosts.Contains(boost)){
            preLevelBoosts.Remove(boost);
        }else{
            preLevelBoosts.Add(boost);
        }
    }

    /// <summary>
    /// Forcing boostPurchased to null first means a missing key or a failed deserialize both end in
    /// an empty dictionary.
    /// </summary>
    public void Initialize() {
        boostPurchased = null;

        if (ObscuredPrefs.HasKey(PP_KEY)) {
            boostPurchased = WelrinorJsonConvert.DeserializeObject<Dictionary<BoostType,int>>(ObscuredPrefs.GetString(PP_KEY));
        }

        if (boostPurchased == null) {
            boostPurchased = new Dictionary<BoostType, int>();
        }

        // Every enum value gets an entry. Missing ones start at 1, so a fresh save owns one of
        // each, and saved counts are never overwritten.
        foreach(BoostType boost in Enum.GetValues(typeof(BoostType))){
            if(!boostPurchased.ContainsKey(boost)){
                boostPurchased.Add(boost, 1);
            }
        }

		BoostChanged();
    }

	/// <summary>
	/// Writes the whole dictionary under the same key that Initialize reads.
	/// </summary>
	protected override void Save() {
		base.Save();
		ObscuredPrefs.SetString(PP_KEY, JsonConvert.SerializeObject(boostPurchased));
	}

    /// <summary>
    /// Lazy guard called by the public accessors, so they work even before Initialize has been
    /// called.
    /// </summary>
    void Check() {
        if (boostPurchased == null) {
            Initialize();
        }
    }

    /// <summary>
    /// Per-unit gem price. BuyBoost also uses it when it is given a zero price.
    /// </summary>
    public int GetOrigCost(BoostType myBoost) {
        Check();

        switch (myBoost) {
            case BoostType.Magic:
                return 35;

            case BoostType.Bomb:
                return 35;

            case BoostType.Arrow:
                return 35;

            case BoostType.PeekUp:
                return 25;

            case BoostType.ThreeBubbles:
                return 35;

            case BoostType.DoubleScore:
                return 35;

            case BoostType.Fireball:
                return 40;

            case BoostType.Snake:
                return 40;

            case BoostType.PlusBalls:
                return 35;

            case BoostType.Splash:
				return 35;

            // An unknown type costs 0 and logs an error instead of throwing.
            default:
                WelrinorLog.Error("Asking cost for unknown boost: " + myBoost);
                return 0;
        }
    }

    /// <summary>
    /// Returns 0 for a type with no entry.
    /// </summary>
    public int GetBoostCount(BoostType myBoost) {
        Check();
        if (boostPurchased.ContainsKey(myBoost)) {
            return boostPurchased[myBoost];
        }
        return 0;
    }

    public void AddBoost(BoostType boost, int quantity = 1, bool showToast = false, ReasonLabel reasonLabel = ReasonLabel.Unknown, bool playAudio = true) {
        Check();

        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Boost", boost.ToString() , reasonLabel.ToString(), quantity);

        // The indexer assumes the key exists, which the Initialize fill guarantees for every enum
        // value.
        boostPurchased[boost] += quantity;
        // Only the types listed below show a toast. The PlusBalls text also gets a second format
        // argument, 5.
        if (showToast) {
            if (boost == BoostType.Bomb) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_BOMB,quantity),4f);
            } 
            else if (boost == BoostType.Magic) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_MAGIC, quantity), 4f);
            } 
            else if (boost == BoostType.Arrow) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_ARROW, quantity),4f);
            } 
            else if (boost == BoostType.PeekUp) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_PEEK, quantity), 4f);
            } 
            else if (boost == BoostType.ThreeBubbles) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_THREE_BUBBLE, quantity), 4f);
            } 
            else if (boost == BoostType.Fireball) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_FIREBALL, quantity), 4f);
            } 
            else if (boost == BoostType.Snake) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_SNAKE, quantity), 4f);
            } 
            else if (boost == BoostType.PlusBalls) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_PLUS_BALLS, quantity, 5), 4f);
            } 
            else if (boost == BoostType.DoubleScore) {
                WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_SPLASH_ADDED, quantity), 4f);
            }
        }

        if(playAudio){
            WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(BaseManager.GetInstance().sfxReward.boostAdded);
        }

        BoostChanged();
    }

    /// <summary>
    /// Returns true only when the gems were spent and the boosts added.
    /// </summary>
    public bool BuyBoost(BoostType boost, int quantity, int price) {
        Check();

        // Example: a zero price for 3 Fireballs becomes 3 × 40 = 120 gems.
        if (price == 0) {
            WelrinorLog.Error("Price is zero");
            price = quantity * GetOrigCost(boost);
        }

        if (WelrinorSingleton<ItemManager>.Instance.TrySpendGems(price, boost.ToString() + ReasonLabel.BoostBuy.ToString())) {
            AddBoost(boost, quantity,false,ReasonLabel.Purchased);
            return true;
        }

        return false;
    }

    public bool SpendBoost(BoostType boost, string reasonLabel = "Unknown") {
        Check();

        // The boost unlocked on the current level is free: this returns true without touching the
        // count.
        if(WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap.ContainsKey(boost) && WelrinorSingleton<UnlockManager>.Instance.boostUnlockMap[boost] == GlobalData.GetCurrentLevel()){
            return true;
        }

        // The count never goes below zero. With none left, this returns false.
        if (boostPurchased[boost] > 0) {
            WelrinorLog.Info("Awarding boost: " + boost);
            boostPurchased[boost]--;
            BoostChanged();
            return true;
        }

        return false;
    }

    public void MarkPreLevelBoostUsed() {
        if (preLevelBoosts.Count > 0) {
            preLevelBoosts.ForEach(boostType => SpendBoost(boostType));   
        }
    }

    /// <summary>
    /// Unlike TogglePreLevelBoost, this only adds and never removes a boost already picked.
    /// </summary>
    public void AddFreeAwardedBoost(BoostType freeBoostType) {
        if (!preLevelBoosts.Contains(freeBoostType)) {
            preLevelBoosts.Add(freeBoostType);
        }
    }

    public void ClearSelectedBooster() {
        if (preLevelBoosts.Count > 0) {
            preLevelBoosts.Clear();
        }
    }
}
