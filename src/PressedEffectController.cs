/*
 * Hides a list of objects while a button is held. Start switches the Selectable to sprite swap and
 * adds an EventTrigger: pointer down deactivates every listed object, and pointer up and click
 * reactivate them. Without a Selectable, Start logs and returns, so neither the sprites nor the
 * trigger are set up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Welrinor;
using UnityEngine.EventSystems;

public class PressedEffectController : MonoBehaviour
{
    [Header("All the objects that gonna disable when pressed")]
    [SerializeField]
    private List<GameObject> disableObjects;

    [SerializeField]
    private Sprite normalSprite;

    [SerializeField]
    private Sprite pressedSprite;

    [SerializeField]
    private Selectable selectable;

    void Start()
    {
        if (selectable == null)
        {
            Debug.Log("Error not able to intract with it");
            return;
        }

        selectable.transition = Selectable.Transition.SpriteSwap;
        // Only the pressed state uses pressedSprite, and disabled and highlighted show
        // normalSprite. Any state not set here stays null.
        SpriteState state = new SpriteState();
        
        state.disabledSprite = normalSprite;
        state.pressedSprite = pressedSprite;
        state.highlightedSprite = normalSprite;
        selectable.spriteState = state;

        // The trigger is added at runtime, once per Start, and gets pointer events on this object
        // alongside the Selectable.
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerClick;
        // Each listener casts the generic event data to PointerEventData to match the handler
        // signatures.
        entry.callback.AddListener((data) => { OnPointerClickDelegate((PointerEventData)data); });

        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });

        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });

        trigger.triggers.Add(entry);
    }

    private void OnPointerClickDelegate(PointerEventData data)
    {
        disableObjects.ForEach(x => x.SetActive(true));
    }

    private void OnPointerDownDelegate(PointerEventData data)
    {
        disableObjects.ForEach(x => x.SetActive(false));
    }

    private void OnPointerEnterDelegate(PointerEventData data)
    {
        disableObjects.ForEach(x => x.SetActive(false));
    }

    private void OnPointerUpDelegate(PointerEventData data)
    {
        disableObjects.ForEach(x => x.SetActive(true));
    }

    private void OnPointerExitDelegate(PointerEventData data)
    {
        disableObjects.ForEach(x => x.SetActive(true));
    }
}
