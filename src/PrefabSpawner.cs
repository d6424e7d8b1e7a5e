using System.Collections;
using UnityEngine;

/// <summary>
/// Spawns short-lived copies of a prefab (sparkles, flying hearts, light beams) at this object,
/// one every interval, up to maxLife copies per Spawn. Each copy destroys itself after life
/// seconds.
/// </summary>
public class PrefabSpawner : MonoBehaviour
{
    public GameObject prefab;
    public int maxLife = 1;
    public float interval = 0.1f;
    public float life = 2f;

    public void Spawn()
    {
        if (prefab == null)
        {
            WelrinorLog.Error(gameObject.name + " - please attach prefab to spawn");
            return;
        }
        StartCoroutine(Spawning(maxLife));
    }

    IEnumerator Spawning(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(prefab, transform, false);
            go.SetActive(true);
            Destroy(go, life);
            yield return new WaitForSeconds(interval);
        }
    }
}
