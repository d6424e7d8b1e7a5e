using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelrinorLevels = Welrinor.Constants.Levels;

public class WelrinorLoading : Welrinor.WelrinorSingletonSafe<WelrinorLoading>
{
    public GameObject content;
    [SerializeField]
    private Animator animCtrl = null;
    [SerializeField]
    private AnimationEventListener animEventList = null;
    [SerializeField]
    private bool isSnowflakeVisible = false;
    [SerializeField]
    private GameObject raycastBlocker = null;

    public const float SNOWFLAKES_START_TIME = 0.42f;
    public const float SNOWFLAKES_EXIT_TIME = 0.9f;
    
    public const float LOADING_DELAY_MAP = 0.0f;
    public const float LOADING_DELAY_GAME = 0.0f;
    public const float LOADING_DELAY_MENU = 0.2f;
    
    private int sceneBuildId = -1;

    private void Awake()
    {
        base.Awake();
        content.SetActive(false);
    }

    private void Start()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        animEventList.onAnimationEnd = OnSnowflakeAnimationEnd;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        animEventList.onAnimationEnd = null;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void Show()
    {
        content.SetActive(true);
    }

    public void Hide()
    {
        content.SetActive(false);
    }
    
    private bool ShouldShowSnowFlakes(Scene scene)
    {
         return scene.buildIndex == WelrinorLevels.MENU 
                ||  scene.buildIndex == WelrinorLevels.MAP
                ||  scene.buildIndex == WelrinorLevels.GAME;
    }

    private float GetLevelLoadingDelay(Scene scene)
    {
        if(scene.buildIndex == WelrinorLevels.MAP)
        {
            return LOADING_DELAY_MAP;
        }
        else if (scene.buildIndex == WelrinorLevels.GAME)
        {
            return LOADING_DELAY_GAME;
        }
        else if (scene.buildIndex == WelrinorLevels.MENU)
        {
            return LOADING_DELAY_MENU;
        }

        return 0;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Welrinor.WelrinorSingleton<FrostOverlay>.Instance.ResetFrostOverlay();
        if (ShouldShowSnowFlakes(scene) && isSnowflakeVisible)
        {
            StartCoroutine(WaitForSceneLoading(scene));
        }
    }

    private IEnumerator WaitForSceneLoading(Scene scene)
    {
        //Hide animator and wait for a seconds until the scene's resources is finished loading
        yield return new WaitForSeconds(GetLevelLoadingDelay(scene));

        if (scene.buildIndex == WelrinorLevels.MAP)
        {
            //If there are more than one World in save data, the map will have more than one world
            //we want to wait until all the worlds has been added to scenes
            yield return new WaitUntil(() => Welrinor.WelrinorSingletonScene<MapWorldManager>.Instance.worlds.Count >= 1);

            //Make sure all the worlds are being added to scene before we play the animation out
            yield return new WaitUntil(() => !LevelSelectController.HasAnyExtraWorldToLoad 
                                                || Welrinor.WelrinorSingletonScene<MapWorldManager>.Instance.worlds.Count >= 2);
        }

        //wait for one frames
        yield return null;

        animCtrl.Play("Trans-End");
    }

    public void ShowLevelLoadingEffect(int sceneBuildId)
    {
        raycastBlocker.SetActive(true);

        Time.timeScale = 1.0f;

        //Set this variable to true so we know we need to play all animations
        //in this scene before allow to go back to the main menu
        isSnowflakeVisible = true;

        animCtrl.Play("Trans-Begins");

        this.sceneBuildId = sceneBuildId;
    }

    public bool IsSnowFlakeHidden()
    {
        return !isSnowflakeVisible;
    }

    public void OnSnowflakeAnimationEnd(int animIndex)
    {
        if (animIndex == 0)
        {
            Welrinor.WelrinorSingleton<FrostOverlay>.Instance.ResetFrostOverlay();
            Welrinor.WelrinorSceneManager.LoadSceneAsync(sceneBuildId);
        }
        else
        {
            raycastBlocker.SetActive(false);
            isSnowflakeVisible = false;
            sceneBuildId = -1;
        }
    }
}
