/*
 * A single-button popup whose header, message and button text come from serialized format strings,
 * filled from the args when the popup opens. When it closes, the args callback is invoked with
 * true if the button was pressed and false for any other close, such as the back button.
 * UnityEventBool is a serializable UnityEvent<bool> that carries that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using CYDAVIK.DalneTia.Popups;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// Definition of the callback is below
    /// </summary>
    [Serializable]
    public class UnityEventBool : UnityEvent<bool> { }

    public class GenericSingleButtonPopUp : CYDAVIKPopUp
    {
        /// <summary>
        /// Holding all the info for the generic single button popup
        /// Since we are either using the popup from the start or
        /// in prefabs, we do not want to deserialize as much as possible
        /// </summary>
        public class GenericSingleButtonPopUpArgs : PopUpArgs
        {
            public UnityEventBool m_callback = new UnityEventBool();

            public object[] m_headerArgs;
            public object[] m_messageArgs;
            public object[] m_buttonTextArgs;

            /// <summary>
            /// A null callback is replaced with an empty event so that ClosePopup can always invoke
            /// it.
            /// </summary>
            public GenericSingleButtonPopUpArgs(UnityEventBool callback, string[] headerArgs, string[] messageArgs, string[] buttonTextArgs)
            {
                m_callback = callback == null ? new UnityEventBool() : callback;

                m_headerArgs = UpdateArgs(headerArgs);
                m_messageArgs = UpdateArgs(messageArgs);
                m_buttonTextArgs = UpdateArgs(buttonTextArgs);
            }

            /// <summary>
            /// The Action is wrapped as a listener on the event; a null Action leaves the event
            /// with no listeners.
            /// </summary>
            public GenericSingleButtonPopUpArgs(Action<bool> callback, string[] headerArgs, string[] messageArgs, string[] buttonTextArgs)
            {
                if (m_callback == null)
                {
                    m_callback = new UnityEventBool();
                }

                if (callback != null)
                {
                    m_callback.AddListener(callback.Invoke);
                }

                m_headerArgs = UpdateArgs(headerArgs);
                m_messageArgs = UpdateArgs(messageArgs);
                m_buttonTextArgs = UpdateArgs(buttonTextArgs);
            }

            /// <summary>
            /// Need to add all items to the object array so that
            /// string.Format can interpret the string correctly
            /// </summary>
            private object[] UpdateArgs(string[] args)
            {
                // Null stays null, and OpenPopup treats null or empty arrays as "use the template
                // unformatted".
                if (args == null)
                {
                    return null;
                }

                // The copy yields a plain object[] that can be handed to string.Format as its
                // argument array.
                var objects = new List<object>();
                foreach (string arg in args)
                {
                    objects.Add(arg);
                }

                return objects.ToArray();
            }
        }

        /// <summary>
        /// Reset on each open and set to true only by OnButtonClick, so it tells a button close
        /// apart from any other close.
        /// </summary>
        protected bool buttonClicked = false;

        public TextMeshProUGUI m_headerMesh;
        public TextMeshProUGUI m_messageMesh;
        public TextMeshProUGUI m_buttonTextMesh;

        public string m_header;
        public string m_message;
        public string m_buttonText;

        public override void OpenPopup()
        {
            base.OpenPopup();

            // The reset matters for a persistent popup that is reopened: it reports false unless
            // the button is pressed again.
            buttonClicked = false;
            var popUpArgs = PopUpArgs as GenericSingleButtonPopUpArgs;

            if (popUpArgs != null)
            {
                // Each text is set only when its mesh is assigned and its template is non-empty,
                // and it is formatted only when args are present. For example, the template "Level
                // {0}" with args ["3"] gives "Level 3". string.Format throws if the template
                // references more arguments than were given.
                if (m_headerMesh != null && !string.IsNullOrEmpty(m_header))
                {
                    m_headerMesh.text = popUpArgs.m_headerArgs != null && popUpArgs.m_headerArgs.Length > 0 ?
                        string.Format(m_header, popUpArgs.m_headerArgs) : m_header;
                }

                if (m_messageMesh != null && !string.IsNullOrEmpty(m_message))
                {
                    m_messageMesh.text = popUpArgs.m_messageArgs != null && popUpArgs.m_messageArgs.Length > 0 ?
                        string.Format(m_message, popUpArgs.m_messageArgs) : m_message;
                }

                if (m_buttonTextMesh != null && !string.IsNullOrEmpty(m_buttonText))
                {
                    m_buttonTextMesh.text = popUpArgs.m_buttonTextArgs != null && popUpArgs.m_buttonTextArgs.Length > 0 ?
                        string.Format(m_buttonText, popUpArgs.m_buttonTextArgs) : m_buttonText;
                }
            }
            else
            {
                // base.OpenPopup has already run, so the popup still shows, with its texts
                // unchanged.
                Debug.LogWarning("Warning: SingleButtonPopUp, no info for button type");
                return;
            }
        }

        public override void ClosePopup()
        {
            // The callback fires as closing starts, not after the close animation finishes.
            base.ClosePopup();
            var popUpArgs = PopUpArgs as GenericSingleButtonPopUpArgs;

            if (popUpArgs != null)
            {
                popUpArgs.m_callback.Invoke(buttonClicked);
            }
        }

        public void OnButtonClick()
        {
            // The flag is set before ClosePopup so that the callback receives true.
            buttonClicked = true;

            ClosePopup();
        }
    }
}
