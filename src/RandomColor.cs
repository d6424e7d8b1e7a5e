/*
 * Tints the attached Image with a random pick from a fixed palette when it starts, in edit mode as
 * well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class RandomColor : MonoBehaviour {
    Image img;
    public Color[] colors;

    void Awake()
    {
        // Replaces any inspector-set colors with this list on each Awake.
        colors = new Color[]{
            newColor(0f, 66f, 255f),
            newColor(30f, 82f, 245f),
            newColor(247f, 104f, 100f),
            newColor(231f, 44f, 247f),
            newColor(124f, 116f, 53f),
            newColor(80f, 80f, 80f),
            newColor(169f, 46f, 183f),
            newColor(25f, 25f, 25f), 
            newColor(242f, 124f, 81f),
            newColor(84f, 170f, 241f)
            };
        img = GetComponent<Image>();
    }

    // Use this for initialization
	void Start () {
        img.color = Welrinor.WelrinorRandom.pickRandom(colors);
    }

    Color newColor(float r, float g, float b)
    {
        // Converts 0–255 channels to Unity's 0–1 range (255 becomes 1); alpha defaults to 1.
        return new Color(r/255, g/255, b/255);
    }
}
