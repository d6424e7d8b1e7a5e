/*
 * Drives a cutscene by switching character animators between named states at each stage: baby
 * birds happy, dragon appearing, reaching them, smoke, capture. Each public stage method also
 * plays a matching state on this object's own animator, scheduling some character changes after
 * short LeanTween delays. The smoke stage fades characters out and the trapped group in by
 * tweening sprite alpha.
 */
using UnityEngine;

public class PlayClip : MonoBehaviour
{
    public Animator morth;
    public Animator drago;
    public Animator mobby;
    public Animator genie;
    public Animator monkey;

    public Animator birdBlue;
    public Animator birdRed;


    Animator myAnim;

    public GameObject trappedAnimals;
    private void Awake()
    {
        myAnim = GetComponent<Animator>();

        // Kept hidden until the smoke stage fades it in.
        trappedAnimals.SetActive(false);
    }


    public void AnimStart()
    {
        Debug.Log("---- anim Start ----");
        myAnim.Play("BabyBirdsHappy");
        mobby.Play("Happy");
        monkey.Play("Happy");
        genie.Play("Idle");

        birdBlue.Play("Fly_Down");
        birdRed.Play("Fly_Down");
    }

    public void DragonAppear()
    {
        Debug.Log("----  DragonAppear ----");
        myAnim.Play("DragonAppear");
        morth.Play("Entry");
        drago.Play("Idle");

        LeanTween.delayedCall(0.5f, () => { mobby.Play("Idle"); monkey.Play("Idle"); genie.Play("Idle"); });
    }

    public void DragonReached()
    {
        Debug.Log("----  DragonReached ----");
        myAnim.Play("DragonReached");
        morth.Play("Idle");
        LeanTween.delayedCall(0.5f, () => { mobby.Play("Sad"); });

        LeanTween.delayedCall(1f, () => { genie.Play("Sad"); });

        monkey.Play("Sad");

        // Staggered reactions land at 0.5, 1 and 1.5 seconds after this stage starts.
        LeanTween.delayedCall(1.5f, () => { morth.Play("Happy");drago.Play("Happy"); });
    }

    public void ActivateSmoke()
    {
        Debug.Log("----  ActivateSmoke ----");
        AlphaAll(mobby.gameObject, 1, 0, 1, 0);
        AlphaAll(genie.gameObject, 1, 0, 1, 0);
        AlphaAll(monkey.gameObject, 1, 0, 1, 0);
        AlphaAll(birdBlue.gameObject, 1, 0, 1, 0);

        // Red bird dips to half alpha by 0.5 s, then the next tween restores it by 1 s.
        AlphaAll(birdRed.gameObject, 1, 0.5f, 0.5f, 0);
        AlphaAll(birdRed.gameObject, 0.5f, 1, 0.5f, 0.5f);

        foreach (var s in trappedAnimals.GetComponentsInChildren<SpriteRenderer>(true))
            s.color = new Color(1, 1, 1, 0);
        trappedAnimals.SetActive(true);
        AlphaAll(trappedAnimals,0,1, 0.5f,0.95f);

    }

    void AlphaAll(GameObject parent, float from, float to, float t, float delay=0f)
    {
        // Passing true includes inactive children; each sprite is set to white with the tweened
        // alpha, overwriting any existing tint.
        var all = parent.GetComponentsInChildren<SpriteRenderer>(true);
        LeanTween.value(gameObject, (float val) => {
            foreach (var a in all)
                a.color = new Color(1, 1, 1, val);
        },

            from, to, t).setDelay(delay);
    }


    public void BabyCaptured()
    {
        Debug.Log("----  BabyCaptured ----");
        myAnim.Play("BabyCaptured");
    }
}
