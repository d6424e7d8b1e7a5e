// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, ScrollRect, InputField):
// plain holders of their state. A tap is button.onClick.Invoke(); setting toggle.isOn to a new value
// raises onValueChanged, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        private bool m_Interactable = true;
        private Transition m_Transition = Transition.ColorTint;
        private SpriteState m_SpriteState;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
    }

    /// <summary>
    /// This stub's Button has no click or submit handler; Unity's invokes onClick from them only
    /// while active and interactable, a check that onClick.Invoke here skips.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        private Vector2 m_NormalizedPosition;

        // (0,0) is the bottom left of the content, (1,1) the top right.
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { m_NormalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
        }
    }

    public class InputField : Selectable
    {
        protected string m_Text = string.Empty;

        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }
}
