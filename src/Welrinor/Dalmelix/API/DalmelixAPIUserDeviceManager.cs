/*
 * Keeps a per-device cache of the purchase summary, the registered device data and the game
 * configuration, and refreshes it from the cloud with one combined userdevice request. Initialize
 * loads the cached values from obscured prefs and schedules a first refresh ten seconds later.
 * RefreshPause, Save and that delayed call share tweenId, so a pending refresh is cancelled once
 * either override runs. GetUserNow asks only for parts whose refresh timer has expired or that
 * were never cached, and attaches device data only when it changed. A successful answer replaces
 * the cached parts and restarts their timers, and Save writes every non-null cache back to prefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Welrinor.Dalmelix.API
{
    public class DalmelixAPIUserDeviceManager : WelrinorSingleton<DalmelixAPIUserDeviceManager>
    {
        /// <summary>
        /// Relative path added to the DalmelixAPI base URL for every user request.
        /// </summary>
        private const string API_PATH = "userdevice";

        /// <summary>
        /// Seconds after Initialize before the first RefreshPause runs.
        /// </summary>
        private const float DELAY_REGISTER = 10f;

        /// <summary>
        /// Refresh intervals in hours, restarted after each successful fetch: game config every 12,
        /// device data every 24, purchases every 168 (7 × 24).
        /// </summary>
        public const float REFRESH_HOURS_GAME = 12f;
        /// <summary>
        /// Prefs key for the cached config, and the event name whose timer decides when it is
        /// stale; the purchase and device pairs below work the same way.
        /// </summary>
        public const string PP_KEY_LAST_GAME = "DalmelixAPIDeviceManager.PP_KEY_LAST_GAME";
        public const string EVENT_LAST_FETCH_GAME = "DalmelixAPIDeviceManager.EVENT_LAST_FETCH_GAME";

        private const float REFRESH_HOURS_PURCHASE = 168f; //1 week, refunds could be later checked
        private const string PP_KEY_LAST_PURCHASES = "DalmelixAPIDeviceManager.PP_KEY_LAST_PURCHASES";
        private const string EVENT_LAST_FETCH_PURCHASES = "DalmelixAPIDeviceManager.EVENT_LAST_FETCH_PURCHASES";

        private const float REFRESH_HOURS_SAVE_DEVICE = 24f; //refetch updates also just after register
        private string PP_KEY_LAST_SAVE_DEVICE = "DalmelixAPIDeviceManager.PP_KEY_LAST_SAVE_DEVICE";
        private const string EVENT_LAST_SAVED_DEVICE = "DalmelixAPIDeviceManager.EVENT_LAST_SAVED_DEVICE";


        /// <summary>
        /// Last values received from the server, restored from prefs at start; null means nothing
        /// is cached yet, which forces that part to be requested.
        /// </summary>
        public PurchaseSummary lastFetchPurchases;
        public RegisterDeviceRequest lastFetchDevice;

        public ConfigDownloader.Config lastFetchConfig;

        /// <summary>
        /// Id of the pending delayed refresh, or null when none is scheduled or it was cancelled.
        /// </summary>
        private int? tweenId;

        public void Initialize()
        {
            lastFetchPurchases = WelrinorJsonConvert.DeserializeObscuredPrefs<PurchaseSummary>(PP_KEY_LAST_PURCHASES);
            lastFetchDevice = WelrinorJsonConvert.DeserializeObscuredPrefs<RegisterDeviceRequest>(PP_KEY_LAST_SAVE_DEVICE);
            lastFetchConfig = WelrinorJsonConvert.DeserializeObscuredPrefs<ConfigDownloader.Config>(PP_KEY_LAST_GAME);
            // Schedules RefreshPause after DELAY_REGISTER seconds and keeps its id, so
            // RefreshPause or Save can cancel it if they run first.
            tweenId = LeanTween.delayedCall(DELAY_REGISTER, RefreshPause).id;
        }


        void CancelTween()
        {
            // Guarding on HasValue and clearing the id make any call after the first do nothing.
            if (tweenId.HasValue)
            {
                LeanTween.cancel(tweenId.Value);
                tweenId = null;
            }
        }

        protected override void RefreshPause()
        {
            base.RefreshPause();
            // Cancelling here stops the ten-second delayed call from triggering a second refresh
            // after this one.
            CancelTween();

            // The game-config event gates this automatic refresh; which parts the request then
            // asks for is decided part by part in newGetUserRequest.
            if (WelrinorEventManager.Instance.IsReady(EVENT_LAST_FETCH_GAME, true))
            {
                GetUserNow();
            }
        }

        protected override void Save()
        {
            base.Save();
            CancelTween();
            // Only non-null caches are written, so a value that was never fetched leaves any
            // earlier stored entry in place.
            if (lastFetchPurchases != null)
            {
                ObscuredPrefs.SetString(PP_KEY_LAST_PURCHASES,
                    WelrinorJsonConvert.Serialize(lastFetchPurchases));
            }

            if (lastFetchDevice != null)
            {
                ObscuredPrefs.SetString(PP_KEY_LAST_SAVE_DEVICE,
                    WelrinorJsonConvert.Serialize(lastFetchDevice));
            }


            if (lastFetchConfig != null)
            {
                ObscuredPrefs.SetString(PP_KEY_LAST_GAME, WelrinorJsonConvert.Serialize(lastFetchConfig));
            }
        }

        private GetUserRequest newGetUserRequest()
        {
            GetUserRequest request = new GetUserRequest();
            // Each part is requested when its event timer is ready or nothing is cached, e.g.
            // lastFetchPurchases == null requests purchases even if the timer has not expired.
            request.OpGetPurchase = WelrinorEventManager.Instance.IsReady(EVENT_LAST_FETCH_PURCHASES) ||
                                    lastFetchPurchases == null;
            request.OpGetGameConfig = WelrinorEventManager.Instance.IsReady(EVENT_LAST_FETCH_GAME) ||
                                      lastFetchConfig == null;
            request.OpGetDevice = WelrinorEventManager.Instance.IsReady(EVENT_LAST_SAVED_DEVICE) ||
                                  lastFetchDevice == null;

            // A fresh device snapshot is compared with the cached one; only when it reports new
            // data is RemoveDuplicates applied against the cached copy before the snapshot is
            // attached for upload.
            RegisterDeviceRequest deviceRequest = new RegisterDeviceRequest();
            deviceRequest.Initialize();
            if (deviceRequest.HasNewDataToUpload(lastFetchDevice))
            {
                //Remove differences
                deviceRequest.RemoveDuplicates(DalmelixAPIUserDeviceManager.Instance.lastFetchDevice);
                request.ToSaveDevice = deviceRequest;
                // Uploading device data always requests the device back as well, so the cache is
                // refreshed from the server's answer.
                request.OpGetDevice = true; //OLD Devices are getting overwritten anyway        
            }


            return request;
        }

        public void GetUserNow()
        {
            GetUserRequest request = newGetUserRequest();
            // Nothing is sent when no part is due and no device data changed, or when no
            // advertiser id exists yet; both cases log an error and return.
            bool shouldCall =
                request.OpGetDevice || request.OpGetGameConfig || request.OpGetPurchase ||
                request.ToSaveDevice != null;
            if (!shouldCall || !WelrinorIdentifiers.Instance.HasAdvId)
            {
                WelrinorLog.Error("DalmelixGetUserReader: Not Reading User Data: " + shouldCall + ". welrinorAdv =" +
                             WelrinorIdentifiers.Instance.WelrinorAdvertiserId);

                return;
            }


            // Offline devices skip the call silently; the timers stay expired, so the next
            // RefreshPause tries again.
            if (!WelrinorReachability.Instance.IsOffline)
            {
                string json = request.ToJson();
                DalmelixAPI.Instance.Log("GetUserReader : " + json);
                // The coroutine runs on this singleton; the callback keeps the original request,
                // so the response is applied only to the parts that were asked for.
                StartCoroutine(DalmelixAPI.Instance.CallLambda(API_PATH, json,
                    delegate(bool success, string message)
                    {
                        WelrinorLog.Warn("GetUserReader: Success= " + success);
                        if (success)
                        {
                            GetUserResponse response = new GetUserResponse();
                            response.FromJson(message);
                            // A transport success can still carry a failed response; only
                            // IsSuccess leads to cache updates, and either failure leaves caches
                            // and timers untouched.
                            if (response.IsSuccess)
                            {
                                RetrievedUserDataFromCloud(request, response);
                            }
                            else
                            {
                                WelrinorLog.Error("GetUserReader : Failed: " + WelrinorJsonConvert.Serialize(response));
                            }
                        }
                        else
                        {
                            WelrinorLog.Warn("GetUserReader: Failed to get: " + message);
                        }
                    }));
            }
        }

        void RetrievedUserDataFromCloud(GetUserRequest request, GetUserResponse response)
        {
            WelrinorLog.Info("GetUser Response= " +
                        WelrinorJsonConvert.SerializeObjectIgnoreNull(response, Newtonsoft.Json.Formatting.Indented));
            // A part is updated only if it was requested and the response contains it; a missing
            // part keeps the old cache and leaves its timer expired, so it is asked for again next
            // time.
            if (request.OpGetDevice || request.ToSaveDevice != null)
            {
                if (response.MyDevice != null)
                {
                    lastFetchDevice = response.MyDevice;

                    RetrievedSavedDeviceFromCloud(response.MyDevice);
                    WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_LAST_SAVED_DEVICE,
                        REFRESH_HOURS_SAVE_DEVICE);
                }
            }

            if (request.OpGetPurchase)
            {
                if (response.MyPurchase != null)
                {
                    lastFetchPurchases = response.MyPurchase;
                    WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_LAST_FETCH_PURCHASES,
                        REFRESH_HOURS_PURCHASE);
                }
            }

            if (request.OpGetGameConfig)
            {
                if (response.GameConfig != null)
                {
                    lastFetchConfig = response.GameConfig;

                    // The new config is also handed to ConfigDownloader before its 12-hour timer
                    // restarts.
                    ConfigDownloader.Instance.ConfigDownloaded(response.GameConfig);
                    WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_LAST_FETCH_GAME,
                        REFRESH_HOURS_GAME);
                }
            }
        }

        //UTM Parameters for installer, to report back the data
        void RetrievedSavedDeviceFromCloud(RegisterDeviceRequest device)
        {
            // Campaign data is reported only when a campaign source exists; the campaign name and
            // the from-app name, sent as campaign medium, are added when non-empty, then one hit
            // is sent.
            if (device != null && !string.IsNullOrEmpty(device.CBCampSource))
            {
                SA.Analytics.Google.Manager.Client.CreateScreenViewHit();
                SA.Analytics.Google.Manager.Client.SetCampaignSource(device.CBCampSource);

                if (!string.IsNullOrEmpty(device.CBCampName))
                {
                    SA.Analytics.Google.Manager.Client.SetCampaignName(device.CBCampName);
                }

                if (!string.IsNullOrEmpty(device.CBFromAppName))
                {
                    SA.Analytics.Google.Manager.Client.SetCampaignMedium(device.CBFromAppName);
                }

                SA.Analytics.Google.Manager.Client.Send();
            }
        }
    }
}
