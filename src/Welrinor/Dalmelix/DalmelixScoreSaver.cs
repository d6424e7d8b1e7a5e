/*
 * Uploads locally better scores, social maps and user data to the cloud with SaveScore. Refresh
 * schedules the first check after 20 s. After that, each CheckUploadScore cancels its pending
 * timer, schedules the next in 5 minutes and uploads. If posting is disallowed, the check returns
 * without rescheduling, so the cycle stops until Refresh runs again. Scores in a successful reply
 * are merged back through the score manager.
 */
using UnityEngine;
using Newtonsoft.Json;
using Welrinor;
using Welrinor.Dalmelix;

namespace Welrinor.Dalmelix
{
    public class DalmelixScoreSaver : MonoBehaviour
    {
        const float SAVE_SCORE_REPEAT_RATE = 60f * 5f;
        bool isUploading = false;
        /// <summary>
        /// Id of the pending LeanTween delayed call, so it can be cancelled before rescheduling or
        /// on destroy.
        /// </summary>
        int? tweenId = null;

        const string EVENT_SOCIAL_MAP_UPLOAD = "DalmelixScoreSaver.EVENT_SOCIAL_MAP_UPLOAD";
        const int SOCIAL_MAP_UPLOAD_HOURS = 24;

        public void IdentityChanged()
        {
            WelrinorEventManager.Instance.NowEvent(EVENT_SOCIAL_MAP_UPLOAD);
        }

        public void Refresh()
        {
            tweenId = LeanTween.delayedCall(20f, CheckUploadScore).id;
        }

        void UploadScore()
        {
            if (!WelrinorSingleton<Dalmelix>.Instance.IsConnected || isUploading)
            {
                WelrinorLog.Warn("UploadScore is already upload or not connected: " + isUploading);
                return;
            }
            isUploading = true;
            var request = new SaveScoreRequest();
            // The flag from the daily social-map throttle is passed to GetSocialMapsToUpload.
            request.SocialMaps = Dalmelix.Instance.SocialMapManager.GetSocialMapsToUpload(WelrinorEventManager.Instance.IsReady(EVENT_SOCIAL_MAP_UPLOAD, true));
            request.Scores = Dalmelix.Instance.ScoreManager.GetScoresToUpload();
            request.MyData = Dalmelix.Instance.UserDataManager.GetUserDataToUpload();
            request.CleanUp();

            if (!request.HasDataToSave())
            {
                WelrinorLog.Warn("UploadScore has no scores to save. Ignoring the request");
                isUploading = false;
                return;
            }
            
            WelrinorSingleton<DalmelixCloud>.Instance.InvokeCloud("SaveScore", request.ToJson(), (succes, result) =>
            {
                // Cleared whether or not the call succeeded, so a failed upload does not block the
                // next cycle.
                isUploading = false;
                if (succes)
                {
                    ScoresSavedToCloud(request, WelrinorJsonConvert.Deserialize<SaveScoreResponse>(result));
                }
            });
        }

        public void CheckUploadScore()
        {
            if (!Dalmelix.Instance.CAN_POST_SCORE)
            {
                return;
            }
            // Cancels the pending timer so that rescheduling leaves only one delayed call from
            // this path.
            OnDestroy();
            tweenId = LeanTween.delayedCall(SAVE_SCORE_REPEAT_RATE, CheckUploadScore).id;
            UploadScore();
        }

        void OnDestroy()
        {
            if (tweenId.HasValue)
            {
                LeanTween.cancel(tweenId.Value);
            }
        }

        void ScoresSavedToCloud(SaveScoreRequest request, SaveScoreResponse response)
        {
            if (response.Scores != null)
            {
                // Scores from the reply merge through ScoreListLoaded, which keeps the higher
                // value per level.
                Dalmelix.Instance.ScoreManager.ScoreListLoaded(response.Scores);
            }

            if (response.SocialMaps != null)
            {
                // The 24-hour social-map throttle is re-armed only when the server returns maps.
                WelrinorEventManager.Instance.ResetRegisterEventHours(EVENT_SOCIAL_MAP_UPLOAD, SOCIAL_MAP_UPLOAD_HOURS);
                Dalmelix.Instance.SocialMapManager.SocialMapsLoaded(response.SocialMaps);
            }
        }
    }
}
