/*
 * A modal asking the user to confirm cancelling an assessment skill, built from a prefab loaded
 * from Resources. Create instantiates it, parents it under the layer's modal canvas, copies any
 * non-null callbacks and hides it. Awake has already wired the cancel button and made the canvas
 * group transparent during instantiation, and Start later shows the popup. Find and Remove locate
 * an existing instance in the scene and close it.
 */
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1.UI
{
    /// <summary>
    ///     This popup is called when the user wants to cancel an assessment skill.
    /// </summary>
    public class CancelSkillPopup : Modal
    {
        #region Serialized

        [SerializeField] protected Button m_cancelButton;
        [SerializeField] protected Button m_closeButton;

        #endregion

        public class Parameters
        {
            public System.Action m_acceptCallback;
            public System.Action m_cancelCallback;
        }

        const string PREFAB_NAME = "AssessmentExperience/CancelSkillPopup";

        #region Methods

        public static CancelSkillPopup Create(UILayer uiLayer, object parameters)
        {
            // The instance is parented under the modal canvas with worldPositionStays false, so it
            // keeps its local layout.
            var Go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            var Controller = Go.GetComponent<CancelSkillPopup>();

            Go.transform.SetParent(uiLayer.modalCanvas.transform, false);

            if (parameters != null)
            {
                // Callbacks left null in Parameters keep whatever Accept or Cancel the component
                // already has.
                var CastedParameters = parameters as Parameters;

                if (CastedParameters.m_acceptCallback != null)
                {
                    Controller.Accept = CastedParameters.m_acceptCallback;
                }

                if (CastedParameters.m_cancelCallback != null)
                {
                    Controller.Cancel = CastedParameters.m_cancelCallback;
                }
            }
            
            // Awake ran during Instantiate, so this Hide comes after the button wiring; Start, run
            // later by Unity, calls Show.
            Controller.Hide();

            return Controller;
        }

        /// <summary>
        /// Looks up the first active object carrying a CancelSkillPopup component, whatever its
        /// name or place in the hierarchy.
        /// </summary>
        public static CancelSkillPopup Find()
        {
            var Found = FindObjectOfType<CancelSkillPopup>();
            var Go = Found != null ? Found.gameObject : null;
            CancelSkillPopup Object = null;

            if (Go != null)
            {
                Object = Go.GetComponent<CancelSkillPopup>();
            }

            return Object;
        }

        public static void Remove()
        {
            var Popup = Find();

            if (Popup != null)
            {
                // Only the first instance that FindObjectOfType returns is closed.
                Popup.Close();
            }
        }

        #endregion

        #region View

        protected override void Awake()
        {
            base.Awake();
            m_cancelButton.onClick.AddListener(OnCancelButton);

            var CG = GetComponent<CanvasGroup>();
            CG.alpha = 0;
        }

        void Start()
        {
            Show();
        }

        #endregion
    }
}
