/*
 * Opens the skip-skill modal from its resource prefab under the modal canvas. Create copies the
 * title, message and callbacks without any markup parsing and then hides the popup. Awake wires
 * both the cancel and the close buttons to Close and makes the popup fully transparent. Start then
 * shows it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1.UI
{
    public class SkipSkillPopup : global::CYDAVIK.Core.V1.UI.Modal
    {
        private const string PREFAB_NAME = "AssessmentExperience/SkipSkillPopup";

        [SerializeField]
        protected Button m_cancelButton;

        [SerializeField]
        protected Button m_closeButton;

        //*********************************
        public static SkipSkillPopup Create(global::CYDAVIK.Core.V1.UI.UILayer uiLayer, object parameters)
        {
            // Resources.Load looks up the prefab by its path in a Resources folder, and the prefab
            // must carry a SkipSkillPopup component.
            var packageObj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            var popup = packageObj.GetComponent<SkipSkillPopup>();
            packageObj.transform.SetParent(uiLayer.modalCanvas.transform, false);

            if (parameters != null)
            {
                // A non-null parameters object of any type other than Parameters becomes null here
                // and then throws on the next line.
                var param = parameters as Parameters;
                if (!string.IsNullOrEmpty(param.m_title))
                {
                    popup.m_title.text = param.m_title;
                }
                else
                {
                    // An empty or missing title clears the prefab's title, while an empty message
                    // keeps the prefab's text.
                    popup.m_title.text = string.Empty;
                }

                if (!string.IsNullOrEmpty(param.m_message))
                {
                    popup.m_message.text = param.m_message;
                }

                // Callbacks are assigned only when given, so null values keep whatever the popup
                // already has.
                if (param.m_acceptCallback != null)
                {
                    popup.Accept = param.m_acceptCallback;
                }
                if (param.m_cancelCallback != null)
                {
                    popup.Cancel = param.m_cancelCallback;
                }
            }
            popup.Hide();
            return popup;
        }

        //*********************************
        protected override void Awake()
        {
            // Runs the base Modal setup first. Both button fields must be assigned in the prefab,
            // or AddListener throws.
            base.Awake();
            m_cancelButton.onClick.AddListener(Close);
            m_closeButton.onClick.AddListener(Close);
            // Needs a CanvasGroup on this object; alpha 0 keeps the popup invisible until Show is
            // called in Start.
            GetComponent<CanvasGroup>().alpha = 0f;
        }

        void Start()
        {
            Show();
        }
    }
}
