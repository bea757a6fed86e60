/*
 * Mirrors every Unity log message into a UI Text, one "Type: message" line per entry. The log
 * callback only appends to a string and marks it dirty, and Update later trims the oldest lines
 * and pushes the text into the field, so the display changes at most once per frame.
 */
#pragma warning disable 0649
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2.Util
{
    public class LogListener : MonoBehaviour
    {
        const int verticesPerCharacter = 12;
        const int verticesPerTextfield = 65000;
        /// <summary>
        /// 65000 / 12 truncates to a limit of 5416 characters.
        /// </summary>
        const int characerLimit = verticesPerTextfield / verticesPerCharacter;

        [SerializeField]
        private Text m_logOutputTextfield;

        private string m_logContent = string.Empty;
        private bool m_logDirty = true;

        internal void Start()
        {
            Application.logMessageReceived += LogCallback;
        }

        internal void OnEnabled()
        {
            Application.logMessageReceived -= LogCallback;
            // Removing before adding keeps this handler subscribed at most once.
            Application.logMessageReceived += LogCallback;
        }

        internal void OnDisable()
        {
            Application.logMessageReceived -= LogCallback;
        }

        internal void Update()
        {
            bool hasDisplay = m_logOutputTextfield != null;
            if (m_logDirty && hasDisplay)
            {
                // Drops whole lines from the front until at most 5416 characters remain. Every
                // entry ends in '\n', so a newline is always found while text is left. With no
                // display assigned, the dirty flag stays set and nothing is trimmed.
                while (m_logContent.Length > characerLimit)
                {
                    int indexOfFirstLinebreak = m_logContent.IndexOf('\n');
                    m_logContent = m_logContent.Substring(indexOfFirstLinebreak + 1);
                }

                m_logOutputTextfield.text = m_logContent;
                m_logDirty = false;
            }
        }

        private void LogCallback(string logString, string stackTrace, LogType type)
        {
            string logPrefix = GetLogPrefix(type);
            m_logContent += string.Format("{0}: {1}\n", logPrefix, logString);
            m_logDirty = true;
        }

        private string GetLogPrefix(LogType type)
        {
            return type.ToString();
        }
    }
}
