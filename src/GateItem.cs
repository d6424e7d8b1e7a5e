/*
 * Builds the locked-gate wall for one map region and plays its opening when that region is being
 * unlocked. SetMyIndex places a wall only on the first locked region or the unlocking region. For
 * the unlocking region it gives ShowAdPopup a callback that starts OpenGateWall. When that
 * animation ends, OpenGate hides the gate and runs the Action that ShowAdPopup returned.
 */
using UnityEngine;
using rowIds = Google2u.Localization.rowIds;
using System;
using System.Collections;

[ExecuteInEditMode]
public class GateItem : MonoBehaviour
{
	public int myIndex = 0;
    public bool showNow = false;
    private Action onUnlock = null;

    public void SetMyIndex(int index)
    {
        myIndex = index;
        SetClosedGateWall();
    }

    private void SetClosedGateWall()
    {
        if(Welrinor.WelrinorSingleton<UnlockManager>.Instance.GetFirstLockedGateRegion() == myIndex || Welrinor.WelrinorSingleton<UnlockManager>.Instance.GetUnlockingGateRegion() == myIndex)
        {
            GameObject wall = Instantiate(Welrinor.WelrinorSingletonSafe<SpriteLoader>.Instance.effects.gateWall);
            wall.transform.SetParent(transform, false);
            wall.SetActive(true);

            var tm = GetComponentInChildren<TMPro.TextMeshPro>();
            if(tm != null)
            {
                // The unlock level is 20 per region: index 0 gives 20 and index 199 gives 4000.
                // Only 4000 shows the coming-soon text and turns on the third grandchild.
                int level = (myIndex + 1) * 20;
                string preResult = TextStrings.GetFmt(rowIds.ID_WORLD_UNLOCK, (myIndex + 1) * 20);
                preResult = TextStrings.IsRTL ? preResult.ValidateRTL() : preResult;
                tm.text = (level == 4000) ? TextStrings.Get(rowIds.ID_COMING_SOON) : preResult;
                tm.isRightToLeftText = TextStrings.IsRTL;
                transform.GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(level == 4000);
            }

            if(Welrinor.WelrinorSingleton<UnlockManager>.Instance.AmUnlocking(myIndex))
            {
                onUnlock = Welrinor.WelrinorSingletonScene<ShowAdPopup>.Instance.SetUnlockingFunction(() => { StartCoroutine(OpenGateWall(wall)); });
            }
        }
    }

    private IEnumerator OpenGateWall(GameObject wall)
    {
        wall.GetComponentInChildren<AnimationEventListener>().onAnimationEnd = OpenGate;

        yield return new WaitForSeconds(1f);

        Animator[] animators = wall.GetComponentsInChildren<Animator>();
        // The wall needs at least two Animator children: the first gets the open trigger, and the
        // second starts when it is enabled.
        animators[0].SetTrigger("openGate");
        animators[1].enabled = true;
    }

    public void OpenGate(int animIndex)
    {
        // Only the animation event with index 0 closes the gate; other indices are ignored.
        if(animIndex == 0)
        {
            gameObject.SetActive(false);
            if(onUnlock != null)
            {
                onUnlock();
            }
        }
    }

    void OnDisable()
    {
        // This also runs when OpenGate deactivates this object, so touch scrolling is turned back
        // on once the gate closes.
        StopAllCoroutines();
        TouchScroller.Enabled = true;
    }
}
