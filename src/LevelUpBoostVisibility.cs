/*
 * Shows the level-up boost button after the player has used half the level's starting bubbles, on
 * levels where LevelUpMonitor allows the popup. Start waits one second before reading eligibility
 * and the starting bubble count. After that, the per-frame update shows the content when eligible
 * and touchable, and hides it once the game is no longer active. Show and Hide switch the icon
 * size, button, materials, animator and particles between the unlocked and locked looks.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpBoostVisibility : WelrinorUpdater
{
    public GameplayController controller { get { return GameplayController.Instance; } }

    public TweenMe content;

    [SerializeField] private Image levelUpIconImage;
    [SerializeField] private Image levelUpButtonBase;

    [SerializeField] private Material matLocked;
    [SerializeField] private Material matUnlocked;
    [SerializeField] private Animator levelupUnlocked;
    [SerializeField] private GameObject particlesLevelup;

    [SerializeField] private WelrinorAudioSource audioSource;


    bool canShowLevelUp = false;

    const float MAX_ADD_PERCENT = 0.75f;

    /// <summary>
    /// The whole object is turned off on levels that are not valid.
    /// </summary>
    private void Awake()
    {
        content.gameObject.SetActive(false);
        this.gameObject.SetActive(GlobalData.IsValidLevel());

        levelUpIconImage.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetLevelUpIcon();
    }

    void Start()
    {
        // canShowLevelUp stays false until this delayed call runs, so nothing appears in the first
        // second. origBubble keeps its default if there is no controller.
        LeanTween.delayedCall(this.gameObject, 1.0f, delegate()
        {
            if (GlobalData.IsValidLevel())
            {
                canShowLevelUp = LevelUpMonitor.Instance.CheckLevelUpPopup(GlobalData.GetCurrentLevel());
                if (controller != null)
                {
                    origBubble = controller.remainBubbleShoot;
                }
            }
        });
        Hide();
    }


    bool ishiding = false;
    /// <summary>
    /// Default starting bubble count, used when no controller was available to read from.
    /// </summary>
    int origBubble = 50;

    void Hide()
    {
        ishiding = false;
        audioSource.Stop();
        levelUpIconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(178.3f, 176.8f);
        levelUpIconImage.GetComponent<Button>().enabled = false;
        levelUpIconImage.material = matLocked;
        levelUpButtonBase.material = matLocked;
        levelUpIconImage.transform.localScale = Vector3.one;
        levelupUnlocked.enabled = false;
        particlesLevelup.gameObject.SetActive(false);
        content.gameObject.SetActive(false);
    }
    public void Show()
    {
        audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxBoosts.levelUpActive, 1.0f);
        levelUpIconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(224, 224);
        levelUpIconImage.GetComponent<Button>().enabled = true;
        levelUpButtonBase.material = matUnlocked;
        levelUpIconImage.material = matUnlocked;
        levelupUnlocked.enabled = true;
        // Particles turn on a second later, but only if the content is still visible, so a quick
        // Hide leaves them off.
        LeanTween.delayedCall(this.gameObject, 1.0f, delegate()
        {
            if (content.gameObject.activeSelf)
                particlesLevelup.gameObject.SetActive(true);
        });
        content.gameObject.SetActive(true);
    }
    /// <summary>
    /// Cancels pending delayed calls on this object so they do not run after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        LeanTween.cancel(this.gameObject);
    }
    protected override void WelrinorUpdate()
    {
        base.WelrinorUpdate();

        
        // For example, with 40 starting bubbles the button appears once remainBubbleShoot drops to
        // 20 or fewer.
        if (canShowLevelUp && !content.gameObject.activeSelf && controller.IsGameTouchable()
            && (controller.remainBubbleShoot <= origBubble*0.5f) )
        {
            Show();
        }
        else if (content.gameObject.activeSelf && !controller.IsGameActive())
        {
            if(!ishiding)
                Hide();

        }
        // Once a level-up is in use, the unlocked animation is stopped.
        if (LevelSelectController.UsingLevelUp && levelupUnlocked.enabled)
        {
            levelupUnlocked.enabled = false;
        }
    }
}
