/*
 * Shows a caged bird's colour animation, choosing the animator state by bubble colour id, or the
 * last entry on a dragon level. The animator runs for 0.05 seconds to pose the first frame and is
 * switched off. It is switched back on a random 0 to 3 seconds after that so birds do not animate
 * in step. OnEnable replays the stored colour for birds reused from a pool.
 */
using UnityEngine;

public class CageBirdStyleController : MonoBehaviour
{
    [SerializeField]
    private string[] animationName;
    [SerializeField]
    private Animator animController;
    [SerializeField]
    private int colorId;
    [SerializeField]
    private bool isInitialized = false;

    private string game_name = "Frozen Pop";

    // Use this for initialization
    void Start()
    {

    }

    //Re Initialized cage bird , when cage bird is revive from pool
    private void OnEnable()
    {
        if (isInitialized)
        {
            InitializedCageBird(colorId);
        }
    }

    public void InitializedCageBird(int bubbleColorId)
    {
        colorId = bubbleColorId;
        // bubbleColorId must be a valid index into animationName.
        animController.Play(animationName[GlobalData.IsDragonLevel(0) ? animationName.Length - 1 : bubbleColorId]);
        animController.enabled = true;

        LeanTween.delayedCall(0.05f, () =>
        {
            animController.enabled = false;
        });

        float animationStartTiming = UnityEngine.Random.Range(0, 3f);
        Invoke("StartAnimation", 0.05f + animationStartTiming);

        isInitialized = true;
    }

    private void StartAnimation()
    {
        animController.enabled = true;
    }
}
