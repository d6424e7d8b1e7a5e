/*
 * Shows its content objects only while the scene that matches myLevel is loaded, and hides them in
 * every other scene. The object survives scene changes, so it hears every sceneLoaded event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WelrinorLevels = Welrinor.Constants.Levels;

public class WelrinorSceneActivator : MonoBehaviour
{
    public enum LevelEnum
    {
        MENU,
        MAP,
        GAME
    }
	
    public LevelEnum myLevel;
	
    public GameObject[] content;

	
	void Awake ()
	{
        if(content.Length == 0)
        {
            // An empty content array is only logged; the component then has nothing to toggle.
            WelrinorLog.Error(gameObject.name + " : Please initialized content ");
        }

	    DontDestroyOnLoad(gameObject);
	    // Removing the handler before adding it avoids a double subscription.
	    SceneManager.sceneLoaded -= OnLevelWasLoadedNew;
	    SceneManager.sceneLoaded += OnLevelWasLoadedNew;
	    // Content starts hidden until a matching scene loads.
	    Show(false);
	}

    void OnDestroy()
    {
		SceneManager.sceneLoaded -= OnLevelWasLoadedNew;
    }

    void OnLevelWasLoadedNew(Scene scene, LoadSceneMode mode)
    {
        Show(scene.buildIndex == GetLevelNum(myLevel));
    }

    private void Show(bool val)
    {
        foreach (GameObject g in content)
        {
            // Entries that are null or destroyed are skipped.
            if (g != null)
            {
                g.SetActive(val);
            }
        }
    }

    private int GetLevelNum(LevelEnum level)
    {
        if (level == LevelEnum.MENU)
        {
            return WelrinorLevels.MENU;
        }
		
        if (level == LevelEnum.MAP)
        {
            return WelrinorLevels.MAP;
        }

        if (level == LevelEnum.GAME)
        {
            return WelrinorLevels.GAME;
        }

        // Any other enum value maps to -1.
        return -1;
    }
	
}
