/*
 * A button that offers the level-up purchase and, while a level-up is in use, keeps the player
 * supplied. It raises the remaining bubbles to the controller's minimum and turns a loaded
 * ordinary bubble into a random valid booster. Start builds the booster list from the current
 * unlock state.
 */
using Welrinor;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpButton : WelrinorButtonInteractable
{
    List<int> ValidBoosters;
    
    public GameplayController controller { get { return GameplayController.Instance; } }

    int minBalls { get { return controller.levelUpMinBalls; } }

    protected override void OnClick()
    {
        base.OnClick();

        // Offered only while no level-up is active and the game is running. Touch is turned off
        // while the dialog is open and restored one second after it closes.
        if (!LevelSelectController.UsingLevelUp && controller.IsGameActive())
        {
            IWelrinorDialog dialog = BuyDialog.Instance.BuyItem(BuyDialog.Instance.GetProbableLevelUpSku(), null, null, true, "LevelUpButton");
            if (dialog != null)
            {
                controller.IsGameTouchActive = false;
                controller.RefreshLevelUpMinBalls();
                dialog.SubscribeClosed(delegate (string buttonText)
                {
                    StartCoroutine(ActivateScreen());
                });
            }
        }
    }

    IEnumerator ActivateScreen()
    {
        yield return new WaitForSeconds(1);
        controller.IsGameTouchActive = true;
    }

    void Start()
    {
        ValidBoosters = new List<int>();
        // Escape and Shoppe bubbles are always valid. Fireball and ShopMaximize are added only
        // when their boosts are unlocked.
        ValidBoosters.Add((int)BubbleType.Escape_Bubble);
        ValidBoosters.Add((int)BubbleType.Shoppe_Bubble);
        if (UnlockManager.Instance.IsUnlocked(BoostType.Fireball))
        {
            ValidBoosters.Add((int)BubbleType.Fireball);
        }
        if (UnlockManager.Instance.IsUnlocked(BoostType.Snake))
        {
            ValidBoosters.Add((int)BubbleType.ShopMaximize);
        }
    }

    void Update()
    {
        if (LevelSelectController.UsingLevelUp && controller.IsGameTouchable())
        {
            button.interactable = false;
            if (controller.remainBubbleShoot < minBalls)
            {
                // Just to fill balls : do not hamper level balls
                controller.remainBubbleShoot = minBalls;
            }

            // Skipped once one of the valid boosters is loaded, so each loaded ordinary bubble is
            // converted only once.
            if (controller.HasLoadedBubble() && !controller.HasLoadedBoostBall(ValidBoosters))
            {
                int bubbleId = WelrinorRandom.pickRandom(ValidBoosters);
                WelrinorSingletonScene<GameplayController>.Instance.LoadBoostBubble(GetBoostType(bubbleId), 2.0f);
                WelrinorSingletonScene<GameplayController>.Instance.BoostBubbleLoaded();
                controller.ConvertToBoostBubble(bubbleId);
            }
        }

    }

    /// <summary>
    /// MAGIC maps to BlastAll, BOMB to Shoppe and FIREBALL to Fireball. Any other id maps to Snake.
    /// </summary>
    BoostType GetBoostType(int bubbleId)
    {
        return bubbleId == BubbleIds.MAGIC ? BoostType.BlastAll : bubbleId == BubbleIds.BOMB ? BoostType.Shoppe : bubbleId == BubbleIds.FIREBALL ? 
            BoostType.Fireball : BoostType.Snake;
    }
}
