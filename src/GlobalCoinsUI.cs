/*
 * Plays the coin reward animation: a CoinsUI instance showing an amount appears at a spawn point,
 * fades in, flies to the coin counter, fades out, credits the amount to CoinManager and is
 * destroyed. AddCoins spawns one or two piles through SpawnBonusCoins, which builds each after
 * spawnDelay and hands it to StartTweening for the timed sequence. ignoreTimeScale reaches every
 * tween.
 */
using Welrinor;
using UnityEngine;

public class GlobalCoinsUI : WelrinorSingletonSafe<GlobalCoinsUI>
{
    public CoinsUI coinsUIPrefab;
    public Transform finalPosition;
    public Transform finalBackupPosition;

    public Transform defaultPosition;

    float alphaCoinsTime = 0.5f;


    public void AddCoinsDefault(int value, int saleCoins = 0, float animationStartDelay = 0f,
                                bool ignoreTimeScale = false)
    {
        AddCoins(defaultPosition.position, value, saleCoins, animationStartDelay, ignoreTimeScale: ignoreTimeScale);
    }


    public void AddCoins(Vector3 spawnPosition, int value, int saleCoins = 0, float animationStartDelay = 0f,
                         float animationTime = 2f, float spawnDelay = 0f, float saleAddSpawnDelay = 1.25f,
                         bool ignoreTimeScale = false)
    {
        // A non-positive value logs an error with the caller's stack and returns before any
        // spawning, so saleCoins are dropped too.
        if (value <= 0)
        {
            WelrinorLog.Error(name + " : asking me to add zero coins at: " + StackTraceUtility.ExtractStackTrace());
            return;
        }

        SpawnBonusCoins(spawnPosition, value, spawnDelay, animationStartDelay, animationTime, ignoreTimeScale);
        if (saleCoins > 0)
        {
            // Sale coins form a second pile half a unit lower that appears saleAddSpawnDelay
            // seconds later, 1.25 s by default.
            var position = spawnPosition + 0.5f * Vector3.down;
            SpawnBonusCoins(position, saleCoins, spawnDelay + saleAddSpawnDelay, animationStartDelay, animationTime, ignoreTimeScale);
        }
    }

    void SpawnBonusCoins(Vector3 spawnPosition, int value, float spawnDelay = 0f, float animationStartDelay = 0f,
                         float animationTime = 2f, bool ignoreTimeScale = false)
    {
        LeanTween.delayedCall(spawnDelay, () =>
        {
            if (coinsUIPrefab != null)
            {
                var bonusCoins = Instantiate(coinsUIPrefab);
                // Parents without keeping world position, sets the world position, then reparents
                // under the current target keeping that position, so it starts at spawnPosition
                // but lives under the target.
                bonusCoins.transform.SetParent(transform, false);
                bonusCoins.transform.position = spawnPosition;
                bonusCoins.transform.rotation = Quaternion.Euler(Vector3.zero);

                bonusCoins.Set(value);
                bonusCoins.transform.SetParent(GetFinalPosition());
                StartTweening(bonusCoins.GetComponent<CanvasGroup>(), value, animationStartDelay, animationTime, ignoreTimeScale);
            }
        }).setIgnoreTimeScale(ignoreTimeScale);
    }

    void StartTweening(CanvasGroup canvasGroup, int value, float startAnimationDelay, float animationTime,
                       bool ignoreTimeScale = false)
    {
        canvasGroup.alpha = 0f;
        LeanTween.value(canvasGroup.gameObject, (float v) => { canvasGroup.alpha = v; }, 0f, 1f, alphaCoinsTime).setIgnoreTimeScale(ignoreTimeScale);

        // Timeline with animationTime 2 and no start delay: fade-in takes 0.5 s, flight starts at
        // 0.5 s, fade-out runs from 1.5 s for 1 s, coins are credited at 2.1 s and the object
        // destroyed at 2.3 s.
        LeanTween.delayedCall(gameObject, Mathf.Max(startAnimationDelay, alphaCoinsTime), () =>
        {
            LeanTween.move(canvasGroup.gameObject, GetFinalPosition().position, animationTime).setEase(LeanTweenType.easeOutExpo).setIgnoreTimeScale(ignoreTimeScale);
            LeanTween.value(canvasGroup.gameObject, (float v) => { canvasGroup.alpha = v; }, 1f, 0f, Mathf.Max(0.5f * animationTime, alphaCoinsTime)).setDelay(0.5f * animationTime).setIgnoreTimeScale(ignoreTimeScale);
            LeanTween.delayedCall(0.8f * animationTime, () =>
          {
              AddCurrency(value);
          }).setIgnoreTimeScale(ignoreTimeScale);
            LeanTween.delayedCall(0.9f * animationTime, () =>
          {
              Destroy(canvasGroup.gameObject);
          }).setIgnoreTimeScale(ignoreTimeScale);
        }).setIgnoreTimeScale(ignoreTimeScale);
    }

    Transform GetFinalPosition()
    {
        // Targets the backup position while it is active in the hierarchy; this is read both at
        // spawn and when the flight starts.
        if (finalBackupPosition.gameObject.activeInHierarchy)
        {
            return finalBackupPosition;
        }
        else
        {
            return finalPosition;
        }
    }

    void AddCurrency(int value)
    {
        CoinManager.Instance.Add(value);
    }
}
