/*
 * Base for buttons. OnClick is hooked into the Button's onClick while the component is enabled and
 * unhooked on disable, so re-enabling does not register it twice. OnClick plays a UI sound, then
 * runs the actions added through AddOnClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Welrinor
{
    [RequireComponent(typeof(Button))]
    public class WelrinorButtonBase : MonoBehaviour
    {
        protected Button button;

        List<Action> dynamicActions = new List<Action>();


        protected void Awake()
        {
            button = GetComponent<Button>();
        }

        protected void OnEnable()
        {
            if (button == null)
            {
                button = GetComponent<Button>();
            }

            if (button == null)
            {
                WelrinorLog.Error(gameObject.name + " - please attach button");
            }

            button.onClick.AddListener(OnClick);
        }

        protected void OnDisable()
        {
            if (button != null && button.onClick != null)
            {
                button.onClick.RemoveListener(OnClick);
            }
        }

        protected virtual void OnClick()
        {
            WelrinorSingletonSafe<BaseManager>.Instance.CreatePlayAudioObject(WelrinorSingletonSafe<BaseManager>.Instance.sfxUI.button, 0.3f);
            // Actions run in the order they were added, and one added twice runs twice.
            foreach (Action toAct in this.dynamicActions) 
            {
                if (toAct != null) 
                {
                    toAct();
                }
            }
        }

        public void AddOnClick(Action toAct) 
        {
            if (toAct != null) 
            {
                this.dynamicActions.Add(toAct);
            }
        }

        /// <summary>
        /// Removes only the first matching entry; a lambda must be the same delegate instance to
        /// match.
        /// </summary>
        public void RemoveOnClick(Action toAct) 
        {
            if (toAct != null) 
            {
                this.dynamicActions.Remove(toAct);
            }
        }

    }
}
