/*
 * Displays the coin count from CoinManager in a WelrinorText, listening to NumCoinsChanged while
 * enabled and animating the number when it changes.
 */
using UnityEngine;
using Google2u;
using Welrinor;

public class UpdateCoinsUI : MonoBehaviour
{
    public enum Type
    {
        NONE = 0,
        GOLD,
        DIAMOND,
    }

    public Type myType;
    public WelrinorText uiText;

    BaseCoinManager coinManager;
    int currentCoins;

    const float SCORE_ANIM_TIME = 1f;

    void Awake()
    {
        if (uiText == null)
            uiText = gameObject.GetComponent<WelrinorText>();
        if (uiText == null)
            WelrinorLog.Error(name+" : uiText is null in UpdateCoinsUI.");
        coinManager = CoinManager.Instance;
        // Seeds the last shown value so the first animation starts from the current count.
        currentCoins = coinManager.GetCoins();
    }

    void OnEnable()
    {
        // Refreshes first so a change made while disabled shows at once.
        HandleNumCoinsChanged();
        if (coinManager != null)
            coinManager.NumCoinsChanged += HandleNumCoinsChanged;
        else
            WelrinorLog.Error("CoinManager is null in UpdateCoinsUI.");
    }

    void OnDisable()
    {
        if (coinManager != null)
            coinManager.NumCoinsChanged -= HandleNumCoinsChanged;
    }

    void HandleNumCoinsChanged()
    {
        // this != null catches a destroyed component still reached through the event.
        if (this != null && coinManager != null)
            SetValue(coinManager.GetCoins());
    }

    void SetValue(int value)
    {
        if (uiText != null)
        {
            // Counts linearly from the previously shown value to the new one over SCORE_ANIM_TIME;
            // currentCoins then becomes the start for the next change.
            LeanTween.value(uiText.gameObject, (float val) => { uiText.Set(WelrinorStringLib.getNumberString((long)val, true)); }, currentCoins, value, SCORE_ANIM_TIME).setEase(LeanTweenType.linear);
            currentCoins = value;
            uiText.Set(WelrinorStringLib.getNumberString(value, true));
        }
    }
}
