using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Keeps the language the app is shown in and tells the translators when it changes. Each
    /// market has two languages, the default one (the source texts) and the localized one, both
    /// from AppData; the student side and the parent dashboard each pick one of them.
    /// The instance is made on first use and lives across scenes.
    /// </summary>
    public class TranslationManager : MonoBehaviour
    {
        private static TranslationManager s_instance;

        /// <summary>
        /// Called with the current language after every translation message.
        /// </summary>
        public Action<Language> m_observerDelegates;

        private readonly List<ITranslator> m_observers = new List<ITranslator>();
        private readonly List<ITranslator> m_observers_parent_dashboard = new List<ITranslator>();

        // Unset means the default language.
        private Language? m_currentLanguage;
        private Language? m_currentLanguage_parent_dashboard;

        // The language of the last translation message; unset means the current language.
        private Language? m_translationLanguage;

        public static TranslationManager instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject managerObject = new GameObject("TranslationManager");
                    DontDestroyOnLoad(managerObject);
                    managerObject.AddComponent<TranslationManager>();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// The instance if there is one, without making it (for teardown).
        /// </summary>
        internal static TranslationManager existingInstance
        {
            get { return s_instance; }
        }

        public Language defaultLanguage
        {
            get { return AppData.DefaultLanguage; }
        }

        public Language localizedLanguage
        {
            get { return AppData.LocalizedLanguage; }
        }

        /// <summary>
        /// Setting it changes the language without sending the translation message.
        /// </summary>
        public Language currentLanguage
        {
            get { return m_currentLanguage ?? defaultLanguage; }
            set { m_currentLanguage = value; }
        }

        public bool isLocalized
        {
            get { return currentLanguage != defaultLanguage; }
        }

        public Language currentLanguage_parent_dashboard
        {
            get { return m_currentLanguage_parent_dashboard ?? defaultLanguage; }
            set { m_currentLanguage_parent_dashboard = value; }
        }

        public bool isLocalized_parent_dashboard
        {
            get { return currentLanguage_parent_dashboard != defaultLanguage; }
        }

        /// <summary>
        /// The language texts are translated into: the student language after a translation
        /// message, the parent dashboard language after a parent dashboard one.
        /// </summary>
        internal Language translationLanguage
        {
            get { return m_translationLanguage ?? currentLanguage; }
        }

        private void Awake()
        {
            if (s_instance != null && s_instance != this)
            {
                Destroy(this);
                return;
            }
            s_instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            if (s_instance == this)
            {
                SceneManager.sceneLoaded -= OnSceneLoaded;
                s_instance = null;
            }
        }

        private void OnSceneLoaded(Scene p_scene, LoadSceneMode p_mode)
        {
            SendTranslationMessage();
        }

        /// <summary>
        /// A language equal to the current one sends nothing unless p_forceTranslation is true.
        /// </summary>
        public void SelectLanguage(Language p_language, bool p_forceTranslation = false)
        {
            if (p_language == currentLanguage && !p_forceTranslation)
            {
                return;
            }
            currentLanguage = p_language;
            SendTranslationMessage();
        }

        /// <summary>
        /// Switches between the default and the localized language.
        /// </summary>
        public void ToggleLanguage()
        {
            SelectLanguage(isLocalized ? defaultLanguage : localizedLanguage);
        }

        /// <summary>
        /// Translates the observers and the handlers of the loaded scenes into the current language,
        /// or sets their source texts back when it is the default one, then calls the delegates.
        /// Parent dashboard handlers are left to the parent dashboard language.
        /// </summary>
        public void SendTranslationMessage()
        {
            m_translationLanguage = currentLanguage;
            bool localized = isLocalized;
            foreach (ITranslator observer in m_observers.ToArray())
            {
                Send(observer, localized);
            }
            foreach (LFHandlerComponent handler in FindObjectsOfType<LFHandlerComponent>())
            {
                if (!(handler is LFHandlerComponent_ParentDashboard) && !m_observers.Contains(handler))
                {
                    Send(handler, localized);
                }
            }
            if (m_observerDelegates != null)
            {
                m_observerDelegates(currentLanguage);
            }
        }

        public void AddObserver(ITranslator p_observer)
        {
            if (!m_observers.Contains(p_observer))
            {
                m_observers.Add(p_observer);
            }
        }

        public void RemoveObserver(ITranslator p_observer)
        {
            m_observers.Remove(p_observer);
        }

        public void AddObserver_parent_dashboard(ITranslator p_observer)
        {
            if (!m_observers_parent_dashboard.Contains(p_observer))
            {
                m_observers_parent_dashboard.Add(p_observer);
            }
        }

        public void RemoveObserver_parent_dashboard(ITranslator p_observer)
        {
            m_observers_parent_dashboard.Remove(p_observer);
        }

        public void ToggleLanguage_parent_dashboard()
        {
            currentLanguage_parent_dashboard = isLocalized_parent_dashboard ? defaultLanguage : localizedLanguage;
            SetTranslationToCurrentLanguage_parent_dashboard();
        }

        /// <summary>
        /// Brings the parent dashboard observers and handlers to the parent dashboard language.
        /// </summary>
        public void SetTranslationToCurrentLanguage_parent_dashboard()
        {
            m_translationLanguage = currentLanguage_parent_dashboard;
            bool localized = isLocalized_parent_dashboard;
            foreach (ITranslator observer in m_observers_parent_dashboard.ToArray())
            {
                Send(observer, localized);
            }
            foreach (LFHandlerComponent_ParentDashboard handler in FindObjectsOfType<LFHandlerComponent_ParentDashboard>())
            {
                Send(handler, localized);
            }
        }

        private static void Send(ITranslator p_translator, bool p_localized)
        {
            // Destroyed components are skipped.
            UnityEngine.Object unityObject = p_translator as UnityEngine.Object;
            if (unityObject is object && unityObject == null)
            {
                return;
            }

            if (p_localized)
            {
                p_translator.Translate();
            }
            else
            {
                p_translator.TranslateBack();
            }
        }
    }
}
