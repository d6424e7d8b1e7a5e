/*
 * Keeps one object alive across scene loads that holds bird, animal and path groups. On each
 * sceneLoaded event it hides those groups, cancels any pending reveal and schedules SetPosition
 * 0.2 s later through LeanTween. SetPosition moves the object and shows the groups only in scenes
 * with build index 5 or 4. The same event turns mapLoaders and gameLoaders on or off to match
 * Levels.IsMap and Levels.IsGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Levels = Welrinor.Constants.Levels;

public class GameSceneLoader : MonoBehaviour
{
    [SerializeField]
    private GameObject[] birds;
    [SerializeField]
    private GameObject[] animals;
    [SerializeField]
    private GameObject[] flyPath;
    [SerializeField]
    private GameObject[] walkPath;
    [SerializeField]
    private GameObject[] mapLoaders;
    [SerializeField]
    private GameObject[] gameLoaders;

    /// <summary>
    /// Id of the pending delayed reveal. It is kept so that a scene load arriving within 0.2 s
    /// cancels the old call, and only the newest one fires.
    /// </summary>
    private int? tween;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SetActive(false);

        // Removing before adding leaves a single subscription if Awake runs again on this object.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Unity's == treats a destroyed component as null, so a destroyed loader schedules no
        // reveal.
        if(this != null)
        {
            if(tween.HasValue)
            {
                LeanTween.cancel(tween.Value);
            }

            SetActive(false);
            tween = LeanTween.delayedCall(0.2f, SetPosition).id;
        }

        if(mapLoaders != null)
        {
            foreach(var loader in mapLoaders)
            {
                loader.SetActive(Levels.IsMap());
            }
        }

        if(gameLoaders != null)
        {
            foreach(var loader in gameLoaders)
            {
                loader.SetActive(Levels.IsGame());
            }
        }
    }

    private void SetActive(GameObject[] obj, bool val)
    {
        if(this == null || obj == null || obj.Length == 0)
        {
            return;
        }

        foreach(var o in obj)
        {
            if(o != null)
            {
                o.SetActive(val);
            }
        }
    }

    private void SetActive(bool val)
    {
        if(this == null)
        {
            return;
        }

        // Showing the groups in a map scene first picks a new random theme; hiding them never
        // changes it.
        if(val && Levels.IsMap())
        {
            FlyBirdThemeController.SelectRandomTheme();
        }

        SetActive(birds, val);
        SetActive(animals, val);
        SetActive(flyPath, val);
        SetActive(walkPath, val);
    }

    private void SetPosition()
    {
        if(this != null)
        {
            if(SceneManager.GetActiveScene().buildIndex == 5)
            {
                transform.position = Vector2.zero;
                SetActive(true);
            }
            else if(SceneManager.GetActiveScene().buildIndex == 4)
            {
                // Build index 4 keeps the main camera's current height, so the groups appear where
                // the view is. Any other build index leaves them hidden.
                transform.position = new Vector2(0, Camera.main.transform.position.y);
                SetActive(true);
            }
        }
    }
}
