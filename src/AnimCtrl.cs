/*
 * Looks up an animation in a Spine skeleton by name.
 */
using Spine.Unity;

public static class AnimCtrl
{
    public static bool IsValidAnimation(SkeletonAnimation skeletonAnimation, string animName)
    {
        return FindAnimation(skeletonAnimation, animName) != null;
    }

    /// <summary>
    /// Seconds of one play of the animation; 0 when the skeleton lacks it.
    /// </summary>
    public static float GetAnimationDuration(SkeletonAnimation skeletonAnimation, string animName)
    {
        Spine.Animation animation = FindAnimation(skeletonAnimation, animName);
        return animation != null ? animation.Duration : 0f;
    }

    static Spine.Animation FindAnimation(SkeletonAnimation skeletonAnimation, string animName)
    {
        if (skeletonAnimation == null || string.IsNullOrEmpty(animName) || skeletonAnimation.Skeleton == null)
        {
            return null;
        }
        return skeletonAnimation.Skeleton.Data.FindAnimation(animName);
    }
}
