/*
 * The player's store in a form that travels with the Dalmelix user data and the support mail: gems,
 * the life cap and the boosts held. Initialize reads them from the managers. LoadedFromCloud
 * merges a copy from the cloud, e.g. after a reinstall: what the cloud holds more of is given back,
 * and nothing is taken away.
 */
using System;
using System.Collections.Generic;
using Welrinor;

[Serializable]
public class GameStoreData
{
    public int Gems;
    public int CapOfLife;
    public Dictionary<BoostType, int> Boosts;

    public void Initialize()
    {
        Gems = ItemManager.Gems;
        CapOfLife = ItemManager.CapOfLife;
        Boosts = new Dictionary<BoostType, int>();
        foreach (BoostType boost in Enum.GetValues(typeof(BoostType)))
        {
            if (boost.IsSpecific() && !Boosts.ContainsKey(boost))
            {
                Boosts.Add(boost, WelrinorSingleton<BoostManager>.Instance.GetBoostCount(boost));
            }
        }
    }

    public static void LoadedFromCloud(GameStoreData cloud)
    {
        GameStoreData local = new GameStoreData();
        local.Initialize();
        WelrinorLog.Info("GameStoreData: merging cloud store " + WelrinorJsonConvert.Serialize(cloud) + " into " + WelrinorJsonConvert.Serialize(local));

        if (cloud.Gems > local.Gems)
        {
            WelrinorSingleton<ItemManager>.Instance.AddGems(cloud.Gems - local.Gems, ReasonLabel.Unknown);
        }
        if (cloud.CapOfLife > local.CapOfLife)
        {
            WelrinorSingleton<ItemManager>.Instance.IncrementCapOfLife(cloud.CapOfLife - local.CapOfLife);
        }
        if (cloud.Boosts != null)
        {
            foreach (KeyValuePair<BoostType, int> boost in cloud.Boosts)
            {
                int have;
                local.Boosts.TryGetValue(boost.Key, out have);
                if (boost.Key.IsSpecific() && boost.Value > have)
                {
                    WelrinorSingleton<BoostManager>.Instance.AddBoost(boost.Key, boost.Value - have, false, ReasonLabel.Unknown, false);
                }
            }
        }
    }
}
