/*
 * A clickable dialog button that shows a label and, when pressed, runs the base click handling and
 * then passes its current label text to the callback given in Set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Welrinor
{
    public class WelrinorDialogButton : WelrinorButtonInteractable
    {
        public TextMeshProUGUI myText;

        private Action<string> onClick;

        public void Set(string text, Action<string> onClick)
        {
            myText.text = text;
            this.onClick = onClick;
        }

        public void SetBg(Sprite bg)
        {
            if (bg != null)
            {
                GetComponentInChildren<Image>().overrideSprite = bg;
            }
        }

        protected override void OnClick()
        {
            base.OnClick();

            if (onClick != null)
            {
                // Callers tell buttons apart by this label text.
                onClick(myText.text);
            }
        }
    }
}
