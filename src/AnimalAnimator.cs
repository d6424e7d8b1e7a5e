using UnityEngine;
using Welrinor;
using Spine.Unity;

/// <summary>
/// One background animal walking along AnimalWalk's path: StartAnim plays its walk loop and
/// StopAnim its idle loop while the path pauses.
/// </summary>
public class AnimalAnimator : MonoBehaviour
{
    public Animals me;
    public string walkAnim = "Walk";
    public string idleAnim = "Idle";

    private SkeletonAnimation spineAnimator;

    public void StartAnim()
    {
        PlayAnim(walkAnim);
    }

    public void StopAnim()
    {
        PlayAnim(idleAnim);
    }

    void PlayAnim(string name)
    {
        if (spineAnimator == null)
            spineAnimator = GetComponentInChildren<SkeletonAnimation>(true);

        if (spineAnimator != null && spineAnimator.state != null)
            spineAnimator.state.SetAnimation(0, name, true);
    }
}
