/*
 * Plays a timed gate-opening sequence from Start. The Animator is held off at first. After 2 s the
 * light prefab spawns; after a further 1.2 s the animation and unlock sound start; after 2 s more
 * the child prefab spawns, 5.2 s in all.
 */
using UnityEngine;
using System.Collections;
public class GateOpening : MonoBehaviour
{
    public PrefabSpawner lightSpawner;
    public PrefabSpawner childSpawner;

    public WelrinorAudioSource unlock;
    public WelrinorAudioSource opening;

    public const float LIGHT_MAGIC_TIME = 1.2f;
    public const float OPEN_TIME = 2.0f;

    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        anim.enabled = false;
        StartCoroutine(Animating());
    }

    IEnumerator Animating()
    {
        yield return new WaitForSeconds(OPEN_TIME);
        lightSpawner.Spawn();
        yield return new WaitForSeconds(LIGHT_MAGIC_TIME);
        GetComponent<Animator>().enabled = true;
        unlock.Play();
        yield return new WaitForSeconds(OPEN_TIME);
        childSpawner.Spawn();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
