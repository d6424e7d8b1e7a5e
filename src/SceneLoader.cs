/*
 * Starts loading scene 3 asynchronously on Start and, while the load runs, copies the operation's
 * progress into progressImg's fill amount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Welrinor;

public class SceneLoader : MonoBehaviour
{
    private const int LEVEL_INDEX = 3;
    public Image progressImg;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SceneLoadCor());
    }

    private IEnumerator SceneLoadCor()
    {
        if (progressImg != null)
        {
            progressImg.fillAmount = 0;
        }
        AsyncOperation levelLoading = WelrinorSceneManager.LoadSceneAsync(LEVEL_INDEX);

        // The loop also ends if progressImg becomes null. The fill is updated after each frame's
        // yield, so its last value is whatever progress was reported before isDone became true.
        while (!levelLoading.isDone && progressImg != null)
        {
            yield return null;
            progressImg.fillAmount = levelLoading.progress;
        }
    }
}
