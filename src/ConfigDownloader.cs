/*
 * The game's remote config. The Dalmelix get-user answer carries it (GameConfig), and
 * DalmelixAPIUserDeviceManager hands it over through ConfigDownloaded, which raises ConfigUpdated.
 * Until an answer comes, the config is the copy that DalmelixAPIUserDeviceManager saved from the
 * last answer, or the defaults below on a fresh install, so config and config.setting are never
 * null.
 */
using System;
using System.Collections.Generic;
using Welrinor;
using Welrinor.Dalmelix.API;

public class ConfigDownloader : WelrinorSingleton<ConfigDownloader>
{
    public static Action ConfigUpdated = () => { };

    [Serializable]
    public class Setting
    {
        /// <summary>Least seconds between two interstitials.</summary>
        public float MinGap = 300f;
        /// <summary>Server factor on the gem prices and rewards; AppConfig keeps it within 0.5 to 2.</summary>
        public float Adjust = 1f;
        /// <summary>When the next levels come out (UTC); shown when all levels are done.</summary>
        public DateTime NewLevelsTime = DateTime.MinValue;
        /// <summary>The store page of the studio's other games; empty keeps the built-in one.</summary>
        public string GoogleDevUrl;
        /// <summary>On iPhone, show the map interstitial only on every other visit.</summary>
        public bool EnableAdShowIosToggle;
    }

    [Serializable]
    public class Config
    {
        public Setting setting = new Setting();
        /// <summary>Advertising or device ids whose purchases are awarded without validation.</summary>
        public List<string> whiteList = new List<string>();
        public List<AdminGift> toAward = new List<AdminGift>();
        public List<DalmelixGoals> dalmelixGoals = new List<DalmelixGoals>();
        public List<PromoApp> toPromote = new List<PromoApp>();
        /// <summary>Base URL that the promoted apps' image paths are relative to.</summary>
        public string PromoAppDir;
    }

    public Config config = new Config();

    void Awake()
    {
        base.Awake();
        config = WelrinorJsonConvert.DeserializeObscuredPrefs<Config>(DalmelixAPIUserDeviceManager.PP_KEY_LAST_GAME, new Config());
        Validate();
    }

    public void ConfigDownloaded(Config downloaded)
    {
        if (downloaded == null)
        {
            return;
        }
        config = downloaded;
        Validate();
        WelrinorLog.Info("ConfigDownloader: game config updated");
        if (ConfigUpdated != null)
        {
            ConfigUpdated();
        }
    }

    /// <summary>
    /// A config whose JSON named a part as null gets that part back empty.
    /// </summary>
    void Validate()
    {
        if (config.setting == null) config.setting = new Setting();
        if (config.whiteList == null) config.whiteList = new List<string>();
        if (config.toAward == null) config.toAward = new List<AdminGift>();
        if (config.dalmelixGoals == null) config.dalmelixGoals = new List<DalmelixGoals>();
        if (config.toPromote == null) config.toPromote = new List<PromoApp>();
    }
}
