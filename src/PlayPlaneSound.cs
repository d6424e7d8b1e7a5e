/*
 * Plays a plane-open sound 0.1 s after the object is enabled and a close sound on disable, the
 * close sound only if the open sound actually played. The flags pair each close with one open.
 */
using UnityEngine;

public class PlayPlaneSound : MonoBehaviour
{
    bool canPlayOpen = false;
    bool canPlayClose = false;
    int? tweenId;

    void OnEnable(){
        canPlayOpen = true;
        tweenId = LeanTween.delayedCall(gameObject, 0.1f, PlayPlaneOpen).id;
    }

    void PlayPlaneOpen(){
        if(Welrinor.WelrinorSingletonSafe<BaseManager>.HasInstance && canPlayOpen){
            canPlayOpen = false;
            Welrinor.WelrinorSingletonSafe<BaseManager>.Instance.PlaneOpen();
            canPlayClose = true;
        }
    }

    void OnDisable(){
        // Cancelling the pending call stops a quick enable-then-disable from playing the open
        // sound after disable.
        if (tweenId.HasValue) {
            LeanTween.cancel(tweenId.Value);
        }

        if(Welrinor.WelrinorSingletonSafe<BaseManager>.HasInstance && canPlayClose){
            canPlayClose = false;
            Welrinor.WelrinorSingletonSafe<BaseManager>.Instance.PlaneClose();
        }
    }
}
