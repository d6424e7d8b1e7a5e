/*
 * The continue offer after a lost level. On enable it sets a price, starts a 9 s countdown and
 * plays a looping sound. Buying spends gems, adds 9 balls and resumes the game. If the purchase
 * fails, the timer stops and the diamond shop opens; closing or timing out ends the game.
 * continueCounter picks the price tier: LevelStarted sets it from the level, and each purchase
 * raises it.
 */
using UnityEngine;
using Welrinor;
using TMPro;

public class ContinueUI : MonoBehaviour
{
    public CountdownTimer timer;
    public GameSceneController gameSceneController;
    public TextMeshProUGUI costText;
    public TextEffects textEffects;

    private int continueCounter = 0;
    public WelrinorText description;
    private int continuePrice;
    public const float CONTINUE_TIME = 9f;

    [SerializeField]
    private WelrinorAudioSource audioSource;

    private GameplayController controller
    {
        get
        {
            return WelrinorSingletonScene<GameplayController>.Instance;
        }
    }

    public void LevelStarted()
    {
        // Adds one tier per threshold passed. Level 350 exceeds 100 and 300, giving index 2; level
        // 950 gives 5.
        continueCounter = 0;

        if (GlobalData.GetCurrentLevel() > 100)
            continueCounter++;

        if (GlobalData.GetCurrentLevel() > 300)
            continueCounter++;

        if (GlobalData.GetCurrentLevel() > 500)
            continueCounter++;

        if (GlobalData.GetCurrentLevel() > 700)
            continueCounter++;

        if (GlobalData.GetCurrentLevel() > 900)
            continueCounter++;
    }

    void OnEnable()
    {
        description.Set(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_CONTINUE_DESCRIPTION, string.Format(("<size=60><color=#ED9400FF>$</color></size>").ValidateRTL().Replace("$", CONTINUE_TIME.ToString()))));
        // The price is the tier cost times the config factor, truncated to an int and capped at
        // MAX_CONTINUE_COST.
        continuePrice = Mathf.Min(AppConfig.MAX_CONTINUE_COST, (int) (AppConfig.ConfigAdjustFactor*AppConfig.ContinueCost[continueCounter]));
        costText.text = WelrinorStringLib.getNumberString(continuePrice);
        timer.StartTimer(CONTINUE_TIME, () =>
        {
            ClosePressed();
        });
        audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.continuePopUp, 0.5f, true);
    }

    public void ClosePressed()
    {
        GetComponent<PlaneTweener>().Close(() =>
        {
            audioSource.Stop();
            controller.GameOverAfterContinue();
        });
    }

    public void ContinuePressed()
    {
        audioSource.Stop();
        if (WelrinorSingleton<ItemManager>.Instance.TrySpendGems(continuePrice, ReasonLabel.ContinueBuy) == true)
        {
            controller.AddMoreBall(9);
            WelrinorSingletonSafe<WelrinorToast>.Instance.Show(TextStrings.GetFmt(Google2u.Localization.rowIds.ID_ADDED_BALLS, 9), 4f);
            // Each purchase makes the next continue in this level one tier dearer, clamped to the
            // last index.
            continueCounter = Mathf.Clamp(continueCounter + 1, 0, AppConfig.ContinueCost.Length - 1);
            gameSceneController.ContinueMenu.gameObject.SetActive(false);
            controller.GameContinued();
        }
        else
        {
            timer.Stop();
            WelrinorSingletonSafe<PopupCanvas>.Instance.Show(PopupCanvas.PopupType.DIAMOND_SHOP, "Continue");
        }
    }
}
