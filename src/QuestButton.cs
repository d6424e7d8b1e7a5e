/*
 * Locks the quest button while fewer than 15 levels are unlocked (unless AppConfig.TEST), swapping
 * materials and disabling the button. On click it loads the quest UI prefab from Resources once,
 * parents it, and shows it.
 */
using System.Collections.Generic;
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class QuestButton : CancelAutoPlayButton
{
    [SerializeField]
    Material unlockMaterial;
    [SerializeField]
    Material lockMaterial;

    const string resourceName = "WelrinorQuestUI";
    WelrinorQuestUI questUI;
    public Transform parent;

    void OnEnable(){
        base.OnEnable();
        bool isLocked = !AppConfig.TEST && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < 15;
        // Inactive children are included, and the null check skips a missing root Image.
        var img = new List<Image>(gameObject.GetComponentsInChildren<Image>(true));
        img.Add(GetComponent<Image>());
        img.ForEach(delegate(Image x) {
            if(x != null)
            {
                x.material = isLocked ? lockMaterial : unlockMaterial;
            }
        });
        button.enabled = !isLocked;
    }

    protected override void OnClick()
    {
        float delayTime = 0.0f;
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapQuest");
        if(questUI == null)
        {
            GameObject obj = Instantiate(Resources.Load(resourceName)) as GameObject;
            obj.name = resourceName;
            obj.transform.SetParent(parent, false);
            obj.SetActive(false);
            questUI = obj.GetComponent<WelrinorQuestUI>();
            // A freshly created UI waits 0.25 s before activation; an existing one is activated by
            // a zero-delay call.
            delayTime = 0.25f;
        }
        LeanTween.delayedCall(gameObject, delayTime, delegate {
            questUI.gameObject.SetActive(true);
        });
    }
}
