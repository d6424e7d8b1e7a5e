/*
 * Once at Start, colors this object's TextMeshPro text with unicodeColor or normalColor according
 * to TextStrings.Instance.IsUnicode; later language changes do not recolor it.
 */
using UnityEngine;
using TMPro;
using Welrinor;

public class UnicodeFontColorController : MonoBehaviour
{
    [SerializeField]
    private Color normalColor;

    [SerializeField]
    private Color unicodeColor;

    void Start()
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();

        if (null != text && TextStrings.HasInstance)
        {
            text.color = TextStrings.Instance.IsUnicode ? unicodeColor : normalColor;
        }
    }
}
