/*
 * Restyles a UI Image for a seasonal pack type, either tinting it with a per-type color or showing
 * a per-type sprite with a white tint. Callers pass the type to SetTheme, and the two lookup
 * helpers map the four known types to their inspector-assigned values.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackThemeItem : MonoBehaviour
{
    public Sprite welcome;
    public Sprite premium;
    public Sprite christmas;
    public Sprite independence;
    /// <summary>
    /// Chooses color mode or sprite mode in SetTheme.
    /// </summary>
    public bool isColor;
    public Color welcomeCol = Color.white;
    public Color premiumCol = Color.white;
    public Color christmasCol = Color.white;
    public Color independenceCol = Color.white;

    public void SetTheme(SeasonalPackManager.PackType theme){
        if(isColor){
            GetComponent<Image>().color = GetColor(theme);
        }else{
            // Reset to white so the sprite shows its own colors and no tint from color mode
            // remains.
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().overrideSprite = GetSprite(theme);
        }
    }

    Sprite GetSprite(SeasonalPackManager.PackType theme)
    {
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                return welcome;
            case SeasonalPackManager.PackType.PREMIUM:
                return premium;
            case SeasonalPackManager.PackType.CHRISTMAS:
                return christmas;
            case SeasonalPackManager.PackType.INDEPENDENCE:
                return independence;
        }

        // Any other type yields null, which clears the override, so the Image falls back to its
        // base sprite.
        return null;
    }

    Color GetColor(SeasonalPackManager.PackType theme)
    {
        switch (theme)
        {
            case SeasonalPackManager.PackType.WELCOME:
                return welcomeCol;
            case SeasonalPackManager.PackType.PREMIUM:
                return premiumCol;
            case SeasonalPackManager.PackType.CHRISTMAS:
                return christmasCol;
            case SeasonalPackManager.PackType.INDEPENDENCE:
                return independenceCol;
        }

        // Unknown types are left untinted.
        return Color.white;
    }
}
