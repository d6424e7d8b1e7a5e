/*
 * A gift the studio puts in the remote config (ConfigDownloader.Config.toAward) for one player,
 * named by any of its ids. AdminGiftChecker shows it once, until it expires, and credits it.
 */
using System;
using Welrinor;

[Serializable]
public class AdminGift
{
    public string Id;
    public string Title;
    public string Message;

    public string DeviceId;
    public string AdvertiserId;
    public string PlayerId;
    public string DalmelixId;

    public int AwardCoins;
    /// <summary>Levels up to this one are unlocked; 0 unlocks none.</summary>
    public int UnlockTillLevel;
    public DateTime ExpiryUtc;

    public override string ToString()
    {
        return WelrinorJsonConvert.Serialize(this);
    }
}
