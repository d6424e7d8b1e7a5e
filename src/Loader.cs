/*
 * A bootstrap object in the first scene: it configures logging and input, starts a fixed sequence
 * of singleton services, then loads scenes 1, 2 and 3 one after another before removing itself.
 * Awake initializes the services needed at once. Start sets the frame rate and level data, then
 * launches StartGameCoroutine. That coroutine calls LoadData only after scene 1 has loaded and
 * starts LoginManager only after scene 2. The object survives the scene loads through
 * DontDestroyOnLoad until the coroutine destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Welrinor.Dalmelix;
using Welrinor.Dalmelix.API;
using UnityEngine.UI;
using Welrinor;

public class Loader : MonoBehaviour
{
    private const string COGNITO_CREDENTIAL = "YOUR_COGNITO_IDENTITY_POOL_ID";
    public WelrinorLog.LoggingLevel logging;
    public bool fresh;
    public Image fillImage;
    public GameObject loadBG;
    public float speed;
    public bool forceAddDelay = true;

    /// <summary>
    /// Converts the inspector logging level to a Unity LogType: ERROR and WARNING map directly, and
    /// every other level maps to Log.
    /// </summary>
    private LogType GetUnityLogType()
    {
        if (logging == WelrinorLog.LoggingLevel.ERROR)
        {
            return LogType.Error;
        }
        else if (logging == WelrinorLog.LoggingLevel.WARNING)
        {
            return LogType.Warning;
        }

        return LogType.Log;
    }

    void Awake()
    {
        WelrinorSingleton<ViewPortRectManager>.Instance.Initialize();
        Input.multiTouchEnabled = false;
        // The object is kept alive across the scene loads below so StartGameCoroutine keeps
        // running. It is destroyed explicitly at the end of the coroutine.
        DontDestroyOnLoad(gameObject);

        // Trims stack traces for the selected log type to script frames only.
        Application.SetStackTraceLogType(GetUnityLogType(), StackTraceLogType.ScriptOnly);
        WelrinorLog.SetLoggingLevel(logging);
        UnbiasedTime.Instance.Initialize();

        WelrinorSingleton<WelrinorUpdateManager>.Instance.Initialize();
        WelrinorSingleton<LocalAnalytics>.Instance.Initialize();
        WelrinorSingleton<WelrinorSetting>.Instance.Initialize();
        WelrinorSingleton<WelrinorTween>.Instance.Initialize();
        WelrinorSingleton<WelrinorEventManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorIdentifiers>.Instance.Initialize();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.Initialize();
        WelrinorSingleton<PlayGiftManager>.Instance.Initialize();
        WelrinorSingleton<FacebookManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorSceneManager>.Instance.Initialize();

        fillImage.fillAmount = 0;
    }

    public bool IsNewInstallation
    {
        get
        {
            return WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser();
        }
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        WelrinorSingleton<LevelsConfigDownloader>.Instance.Initialize();
        GlobalData.LoadLevelData();

        StartCoroutine(StartGameCoroutine());
    }

    void LoadData()
    {
        // The service's verbose flag is true only when the logging level is DEBUG.
        WelrinorSingleton<Welrinor.Dalmelix.Dalmelix>.Instance.Initialize(COGNITO_CREDENTIAL, logging == WelrinorLog.LoggingLevel.DEBUG);
        WelrinorSingleton<WebCacher>.Instance.Initialize();
        WelrinorSingleton<InMemoryMap>.Instance.Initialize();
        WelrinorSingleton<DownloadImage>.Instance.Initialize();
        WelrinorSingleton<TwitterManager>.Instance.Initialize();
        WelrinorSingleton<DalmelixAPI>.Instance.Initialize();
        WelrinorSingleton<GameServiceManager>.Instance.Initialize();
        WelrinorSingleton<ScoreManager>.Instance.Initialize();
        WelrinorSingleton<AppInfoReader>.Instance.Initialize();
        WelrinorSingleton<LocalNotifications>.Instance.Initialize();
        WelrinorSingleton<BillingManager>.Instance.Initialize();
        WelrinorSingleton<ItemManager>.Instance.Initialize();
        WelrinorSingleton<UnlockManager>.Instance.Initialize();
        WelrinorSingleton<BoostManager>.Instance.Initialize();
        WelrinorSingleton<SaleManager>.Instance.Initialize();
        WelrinorSingleton<BubbleThemeManager>.Instance.Initialize();
        WelrinorSingleton<AdminGiftChecker>.Instance.Initialize();
        WelrinorSingleton<WelrinorSocialRewarder>.Instance.Initialize();
        WelrinorSingleton<WelrinorQuestManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorMapAchievementManager>.Instance.Initialize();
        WelrinorSingleton<AppInstallChecker>.Instance.Initialize();
        ImmersiveMode.Instance.EnableImmersiveMode();
        WelrinorSingleton<WelrinorPushManager>.Instance.Initialize();
        WelrinorSingleton<LevelUpMonitor>.Instance.Initialize();
        WelrinorSingleton<WelrinorIosRecorder>.Instance.Initialize();
        WelrinorSingleton<GiftSharingManager>.Instance.Initialize();
        WelrinorSingleton<AdvManager>.Instance.Initialize();
        WelrinorSingleton<WelrinorLoginReporter>.Instance.Initialize();
        WelrinorSingleton<WelrinorDynamicLink>.Instance.Initialize();
    }

    IEnumerator StartGameCoroutine()
    {
        loadBG.SetActive(true);
        // Each scene load is awaited with WaitUntil, which checks isDone once per frame, before
        // the next step begins.
        AsyncOperation loader = WelrinorSceneManager.LoadSceneAsync(1);
        yield return new WaitUntil(() => (loader.isDone));

        // Services are started only after the first scene has finished loading, each one in the
        // order listed in LoadData.
        LoadData();

        var gameLoader = WelrinorSceneManager.LoadSceneAsync(2);
        yield return new WaitUntil(() => (gameLoader.isDone));

        WelrinorSingleton<LoginManager>.Instance.Initialize();

        // A one-second pause always happens here. Another second is added when forceAddDelay is
        // set or LocalAnalytics reports a new user. Because forceAddDelay defaults to true, the
        // default wait is 2 s.
        yield return new WaitForSeconds(1f);

        if (forceAddDelay || WelrinorSingleton<LocalAnalytics>.Instance.IsNewFreshUser())
        {
            yield return new WaitForSeconds(1f);
        }

        AsyncOperation homeLoader = WelrinorSceneManager.LoadSceneAsync(3);
        yield return new WaitUntil(() => (homeLoader.isDone));
        // The home canvas is deactivated as soon as its scene has loaded. It is reactivated only
        // after a half-second wait and after the loading overlay has been hidden.
        HomeCanvas home = FindObjectOfType<HomeCanvas>();
        home.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        WelrinorSingletonSafe<WelrinorLoading>.Instance.Hide();
        home.gameObject.SetActive(true);
        // Waiting one frame lets the home canvas activate before this loader object is destroyed.
        yield return null;

        Destroy(this.gameObject);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
