/*
 * Keeps a WelrinorText's margin in step with the language. Whenever its text changes, a top margin
 * of margin_top applies for language code AR and a zero margin otherwise.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WelrinorText))]
public class TextPositionControl : MonoBehaviour
{
    private WelrinorText welrinorText;
    
    [SerializeField]
    private float margin_top = -28f;

    private void Awake()
    {
        // Check fetches the required WelrinorText lazily, and Awake applies the margin once before
        // any change event.
        Check();
        OnTextChanged();

        // Removing the handler before adding it leaves a single subscription even if it was
        // already attached.
        welrinorText.OnTextChanged -= OnTextChanged;
        welrinorText.OnTextChanged += OnTextChanged;
    }

    private void OnEnable()
    {
        Check();
    }

    private void Check()
    {
        if (welrinorText == null)
        {
            welrinorText = GetComponent<WelrinorText>();
        }
    }

    private void OnDestroy()
    {
        if (welrinorText != null)
        {
            welrinorText.OnTextChanged -= OnTextChanged;
        }
    }

    private void OnTextChanged()
    {
        if (welrinorText != null)
        {
            if (TextStrings.Instance.LanguageCode.Equals("AR"))
            {
                welrinorText.SetMargin(new Vector4(0f, margin_top, 0f, 0f));
            }
            else
            {
                welrinorText.SetMargin(Vector4.zero);
            }
        }
    }
}
