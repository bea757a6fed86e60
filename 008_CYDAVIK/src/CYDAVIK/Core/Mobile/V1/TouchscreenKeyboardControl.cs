/*
 * Wraps Unity's on-screen keyboard as one scene-wide instance. ShowHideKeyboard(true) closes any
 * open keyboard and starts a coroutine that opens a fresh one. Update watches the open keyboard,
 * and once it is done, hidden or cancelled, copies its text into m_keyboardText and drops the
 * reference. GetStringFromKeyboard returns that last captured text, so callers should read it
 * after the keyboard has closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CYDAVIK.Core.Mobile.V1 {

    public class TouchscreenKeyboardControl : MonoBehaviour
    {
        //-------------------------------------------------------------
        #region Properties
        //-------------------------------------------------------------
        public static TouchscreenKeyboardControl instance { get; private set; }

        private TouchScreenKeyboard m_keyboard;
        private string m_keyboardText = string.Empty;
        #endregion //Properties

        //-------------------------------------------------------------
        #region Init
        //-------------------------------------------------------------
        private void Awake()
        {
            // A later duplicate removes only this component, not its GameObject, and the first
            // instance stays registered.
            if (instance != null)
            {
                Destroy(this);
                return;
            }

            instance = this;
        }
        #endregion //Init

        //-------------------------------------------------------------
        #region Public Methods
        //-------------------------------------------------------------
        public void ShowHideKeyboard(bool bShow)
        {
            if (bShow)
            {
                if (m_keyboard != null)
                {
                    // Deactivating first lets Update capture the old text and clear m_keyboard,
                    // which the coroutine waits for before opening a new keyboard.
                    m_keyboard.active = false;
                }
                StartCoroutine(ShowKeyboard());
            }
            else
            {
                if (m_keyboard != null)
                {
                    m_keyboard.active = false;
                }
            }
        }

        public string GetStringFromKeyboard()
        {
            return m_keyboardText;
        }
        #endregion //Public Methods

        //-------------------------------------------------------------
        #region Private Methods
        //-------------------------------------------------------------

        private void Update()
        {
            if (m_keyboard != null)
            {
                // Cancelled or hidden keyboards are still copied, so a cancel keeps whatever had
                // been typed.
                if (m_keyboard.done || m_keyboard.active == false || m_keyboard.wasCanceled)
                {
                    m_keyboardText = m_keyboard.text;
                    m_keyboard = null;
                }
            }
        }

        private IEnumerator ShowKeyboard()
        {
            // Deactivation is only noticed by Update on a later frame, so this loop keeps two
            // keyboards from being open at once.
            while (m_keyboard != null)
                yield return 0;

            // Opening waits until every touch has lifted, then waits one more frame.
            while (Input.touchCount > 0)
                yield return 0;

            yield return 0;
            m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
        }
        #endregion //Private Methods
    }
}
