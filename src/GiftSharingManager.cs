/*
 * Gift-sharing switch: CanAwardGift currently returns false, and Initialize does nothing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;
using Newtonsoft.Json;
using UnityEngine.Rendering;

public class GiftSharingManager : WelrinorSingleton<GiftSharingManager>
{
    private const int GIFT_ENABLE_LEVEL = 50;

    public bool CanAwardGift()
    {
        return false;
    }

    public void Initialize()
    {

    }
}
