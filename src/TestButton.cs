/*
 * Keeps a saved test-mode flag, copies it into AppConfig.TEST, and draws an on-screen button that
 * toggles it. Start sends one campaign analytics hit, loads the saved flag and keeps the object
 * alive across scene loads.
 */
using UnityEngine;
using SA.Analytics.Google;
using Welrinor;
public class TestButton : MonoBehaviour
{
    private bool isTest;
    void Start()
    {
        SendCampaignHit();
        isTest = WelrinorPlayerPrefs.GetBool("test", isTest);
        DontDestroyOnLoad(gameObject);
        Refresh();
    }

    void SendCampaignHit() {
        SA.Analytics.Google.Manager.Client.CreateHit(HitType.Campaign);
        SA.Analytics.Google.Manager.Client.SetCampaignSource("source");
        SA.Analytics.Google.Manager.Client.SetCampaignName("campaign");
        SA.Analytics.Google.Manager.Client.Send();
    }

    void UrlParamTest() {
        WelrinorStringLib.RandomizeDaily("http://photos.example?hello=1243&apple=sample.example");
        WelrinorStringLib.RandomizeDaily("http://photos.example?hello&");
        WelrinorStringLib.RandomizeDaily("http://game.example/ref/configV2.txt");
    }

    void Refresh()
    {
        AppConfig.TEST = isTest;
        WelrinorPlayerPrefs.SetBool("test", isTest);
    }

    void UnlockAllLevels(int max = 4000) {
        // The loop is inclusive, so the default covers levels 0 through 4000, 4001 in all, each
        // given score 0 and unlocked.
        for (int i = 0; i <= max; i++) {
            LevelPlayerPrefs.SetScore(i, 0);
            LevelPlayerPrefs.SetUnlock(i);
        }
    }

    void OnGUI() {
        if (GUI.Button(new Rect(10, 10, Screen.width/8f, Screen.height/16f), (isTest?"TEST":"REAL"))) {
            // Every toggle, in either direction, unlocks all levels before the new flag is saved.
            isTest = !isTest;
            UnlockAllLevels();
            Refresh();
        }
    }
}
