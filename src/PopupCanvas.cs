/*
 * Routes popup requests by type to the shop, life shop, settings and leaderboard UIs, and
 * deactivates those last three panels at start and after every scene load. Show is the public
 * entry and ShowPopup does the switch. The leaderboard path can set a canvas sort order first and
 * opens differently depending on login state.
 */
using UnityEngine;
using Welrinor;
using UnityEngine.SceneManagement;

public class PopupCanvas : WelrinorSingletonSafe<PopupCanvas> {
    public enum PopupType
    {
        DIAMOND_SHOP,
        LIFE_SHOP,
        SETTING,
        DALMELIX_LEADERBOARD,
        HOW_TO_PLAY,
    }

	// Use this for initialization
	void Start () {
        DisableAll();

        // Removing before adding keeps a single subscription to the scene-loaded event.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
	}

    void OnDestroy(){
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// A layerOrder of -1 leaves the leaderboard canvas order unchanged; the other popups ignore
    /// it.
    /// </summary>
    public void Show(PopupType popup, string source = "", WelrinorPivot pivot = WelrinorPivot.None, int layerOrder = -1){
        ShowPopup(popup, source, pivot, layerOrder);
    }

    void ShowPopup(PopupType popup, string source, WelrinorPivot pivot, int layerOrder){
        switch(popup)
        {
            case PopupType.DIAMOND_SHOP:
                WelrinorSingletonSafe<ShopUI>.Instance.Show(source, pivot);
                break;
            case PopupType.LIFE_SHOP:
                buyLifeUI.Show(pivot);
                break;
            case PopupType.SETTING:
                settingUI.Show(pivot);
                break;
            case PopupType.DALMELIX_LEADERBOARD:
                if(layerOrder != -1){
                    WelrinorSingletonSafe<DalmelixLBCanvas>.Instance.SetCanvasOrder(layerOrder);
                }
                // The leaderboard opens only when Dalmelix is enabled; otherwise the request does
                // nothing.
                if(WelrinorSingleton<Welrinor.Dalmelix.Dalmelix>.Instance.ENABLED){
                    // Not logged in: the plane opens directly. Logged in: the plane closes without
                    // being disabled, the leaderboard canvas shows its content, and its callback
                    // reopens the plane.
                    if(!WelrinorSingleton<FacebookManager>.Instance.IsLoggedIn){
                        dalmelixLeaderboardPlane.Show(null);
                    }else{
                        dalmelixLeaderboardPlane.CloseWithoutDisable();
                        dalmelixLeaderboardPlane.GetComponent<DalmelixLBCanvas>().Show(delegate { 
                            dalmelixLeaderboardPlane.Show(null);
                        });
                    }
                }
                break;
            default: 
                WelrinorLog.Error("Invalid popup:" + popup);
                break;
        }
    }

    /// <summary>
    /// Runs each panel's own close behavior, unlike DisableAll, which only deactivates them.
    /// </summary>
    void HideAll(){
        buyLifeUI.Close();
        settingUI.Close();
        dalmelixLeaderboardPlane.Close();
    }

    /// <summary>
    /// The diamond shop is not touched here; it is reached through its own singleton.
    /// </summary>
    void DisableAll(){
        settingUI.gameObject.SetActive(false);
        buyLifeUI.gameObject.SetActive(false);
        dalmelixLeaderboardPlane.gameObject.SetActive(false);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode){
        DisableAll();
    }

    public SettingToggle settingUI;
    public PlaneTweener dalmelixLeaderboardPlane;
    public BuyLifeUI buyLifeUI;
}
