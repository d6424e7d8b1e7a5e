/*
 * Runs the free-gift popup. Show resets the boxes, tweens the panel in, then spawns boxes 0.2
 * seconds apart with rewards from localGiftUI. Picking a box locks every box, and GiveReward
 * disables closing and asks localGiftUI to award the chosen index. The award callback reveals the
 * remaining boxes and closes the popup after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class FreeGiftUI : MonoBehaviour {

    [SerializeField]
    private LocalGiftUI localGiftUI;
    [SerializeField]
    private PlaneTweener tween;

    [SerializeField]
    private List<GiftBox> giftBoxes;

    [SerializeField]
    private Button closeButton;

    private bool isOpen;

    public void Show()
    {
        isOpen = true;
        CleanState();
        gameObject.SetActive( true );
        tween.Show( () =>
        {
            StartCoroutine( ISpawnGiftBox() );
        });
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void Close()
    {
        // Stops the spawn and close coroutines before resetting.
        OnDisable();
        CleanState();
        tween.CloseDisable();
    }

    public void OnSelectReward()
    {
        giftBoxes.ForEach(x => x.SetInteractable(false));
    }

    public void GiveReward( int rewardIndex, Vector3 position )
    {
        closeButton.interactable = false;
        localGiftUI.GiveSelectedGift( rewardIndex, position, MyGiftAwarded );
    }

    private void CleanState()
    {
        giftBoxes.ForEach(x => x.Reset());
        closeButton.interactable = true;
    }

    private void MyGiftAwarded()
    {
        // The award callback may arrive after the popup has been destroyed or hidden.
        if ( this == null || !gameObject.activeInHierarchy )
            return;

        StartCoroutine(IClose());
    }

    IEnumerator ISpawnGiftBox()
    {
        yield return new WaitForSeconds(0.05f);
        for (int i = 0; i < giftBoxes.Count; i++)
        {
            giftBoxes[i].Spawn();
            // localGiftUI.Rewards needs at least as many entries as there are boxes; box i shows
            // reward i.
            giftBoxes[i].SetReward(i, localGiftUI.Rewards[i]);
            yield return new WaitForSeconds( 0.2f );
        }
        // Boxes become clickable only after all of them have spawned.
        giftBoxes.ForEach(x => x.SetInteractable(true));
    }

    IEnumerator IClose()
    {
        giftBoxes.ForEach(x => x.ShowUncollectedReward());
        yield return new WaitForSeconds(3);
        if (!isOpen)
        {
            yield return null;
        }
        else
        {
            Close();
        }
    }
}
