/*
 * Keeps a canvas bound to the main camera and, in play mode, picks the scaler's width-or-height
 * match from the screen aspect. The camera is checked on Awake, on enable and after every scene
 * load, since a newly loaded scene can bring a different main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Canvas), typeof(CanvasScaler))]
public class SetCanvasSetting : MonoBehaviour
{
    private Canvas c;

    [SerializeField]
    private bool enablePixelPerfect = true;

    void Awake()
    {
        c = GetComponent<Canvas>();

        CheckCamera();

        // Removing before adding keeps the handler registered only once, even if Awake runs again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        CheckCamera();
    }

    public void CheckCamera()
    {
        // A camera that is already assigned is kept; only an empty slot is filled.
        if (c.worldCamera == null)
        {
            c.worldCamera = Camera.main;
        }
    }

	void OnEnable() 
	{
        if (Application.isPlaying)
        {
            CheckCamera();
            ValidateMatching();
        }
    }

	void ValidateMatching() 
	{
        if (Application.isPlaying)
        {
            var scaller = GetComponent<CanvasScaler>();
            // Height over width. For example, 1080x1920 gives 1.778, so width is matched (0).
            // 768x1024 gives 1.333, so height is matched (1). Ratios in between keep the inspector
            // value.
            var height = (float)Screen.height / (float)Screen.width;

            // minimal height
            if (height >= 1.7777f)
            {
                scaller.matchWidthOrHeight = 0;
            }
            else if (height <= 1.3334f)
            {
                scaller.matchWidthOrHeight = 1;
            }
        }
    }
}
