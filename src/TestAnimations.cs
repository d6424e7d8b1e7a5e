/*
 * Plays the state named by the Anim field on every child Animator, inactive ones included,
 * whenever that field changes, so states can be previewed from the inspector.
 */
using UnityEngine;
using Welrinor;
public class TestAnimations : MonoBehaviour
{
    public enum AnimationNames
    {
        Normal, Walk, Throw, Win, Lose, Death
    }

    private Animator[] anims;
    public AnimationNames Anim;
    private string preAnim;

    void Start()
    {
        anims = GetComponentsInChildren<Animator>(true);
    }

    void Update()
    {
        // preAnim starts null, so the first Update always plays.
        if (Anim.ToString() != preAnim)
        {
            preAnim = Anim.ToString();
            foreach (var anim in anims)
            {
                anim.Play(preAnim);
            }
        }
    }
}
