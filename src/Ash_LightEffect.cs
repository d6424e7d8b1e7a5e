/*
 * Every delay seconds, swaps which of the object's children are shown: even-indexed and
 * odd-indexed children take turns being active.
 */
using UnityEngine;
public class Ash_LightEffect : MonoBehaviour
{

    float timer = 0.0f;
    [SerializeField]
    float delay = 1f;
    bool alter = true;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= delay)
        {
            BlinkLights();
        }
    }

    void BlinkLights()
    {
        timer = 0.0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            // With alter true, children 0 and 2 show while 1 and 3 hide; the next blink reverses
            // that.
            transform.GetChild(i).gameObject.SetActive(i % 2 == 0 ? alter : !alter);
        }

        alter = !alter;
    }
}
