/*
 * Applies a pack theme to one UI element. Each Inspector flag turns on one independent change:
 * active state, anchored position, TextMeshPro font material or text color.
 */
using UnityEngine;
using TMPro;

public class PackThemeUIController : MonoBehaviour 
{

	[SerializeField]
	bool position;
	
	[SerializeField]
	bool setActive;
	
	[SerializeField]
	bool setFont;
	
	[SerializeField]
	bool setFontColor;
	
	[SerializeField]
	private SeasonalPackManager.PackType uiTheme;

	[SerializeField]
	private Vector2 pos_welcome;
	
	[SerializeField]
	private Vector2 pos_premimum;
	
	[SerializeField]
	private Vector2 pos_christmas;
	
	[SerializeField]
	private TextMeshProUGUI textElement;

	[SerializeField]
	private Material welcomeFont;
	
	[SerializeField]
	private Material premiumFont;
	
	[SerializeField]
	private Material christmasFont;

	[SerializeField]
	private Color welcomeTextColor;
	
	[SerializeField]
	private Color premiumTextColor;
	
	[SerializeField]
	private Color christmasTextColor;
	private void Awake()
	{
	}

	public void SetTheme(SeasonalPackManager.PackType theme)
	{
		// The object stays active only for the theme that matches uiTheme, and the other changes
		// still apply while it is hidden.
		if (setActive) gameObject.SetActive(uiTheme == theme);
		// WELCOME and PREMIUM pick their own values, and any other theme falls through to the
		// christmas values. The font and color choices below follow the same rule.
		if (position) GetComponent<RectTransform>().anchoredPosition = theme == SeasonalPackManager.PackType.WELCOME ? pos_welcome : theme == SeasonalPackManager.PackType.PREMIUM ? pos_premimum :pos_christmas;
		if (setFont) 
        {
            textElement.fontSharedMaterial = theme == SeasonalPackManager.PackType.WELCOME ? welcomeFont : theme == SeasonalPackManager.PackType.PREMIUM ? premiumFont : christmasFont;
            // Recomputes the mesh padding, since the new material's shader settings can need
            // different padding.
            textElement.UpdateMeshPadding();
        }
		if (setFontColor) textElement.color = theme == SeasonalPackManager.PackType.WELCOME ? welcomeTextColor : theme == SeasonalPackManager.PackType.PREMIUM ? premiumTextColor : christmasTextColor;
	}
}
