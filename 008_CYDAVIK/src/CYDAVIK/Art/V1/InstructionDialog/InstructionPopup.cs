/*
 * Builds the instruction modal from a device-specific Resources prefab. Create fills the title,
 * message and accept and cancel callbacks from the caller's parameters, and leaves the modal
 * hidden so the caller decides when to show it.
 */
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.InstructionDialog
{
    public class InstructionPopup : Modal
    {
        [SerializeField] protected TextButton m_cancelButton;

        /// <summary>
        /// Tablets get the tablet prefab and bundle id; every other device type falls back to the
        /// phone ones.
        /// </summary>
        public static string PrefabName => QualityManager.GetDeviceType() == HandheldType.TABLET ? PREFAB_NAME_TABLET : PREFAB_NAME_PHONE;
        public static string BundleId => QualityManager.GetDeviceType() == HandheldType.TABLET ? BUNDLE_ID_TABLET : BUNDLE_ID_PHONE;
        private const string PREFAB_NAME_TABLET = "InstructionModalTablet";
        private const string PREFAB_NAME_PHONE = "InstructionModalPhone";
        private const string BUNDLE_ID_TABLET = "instructionmodaltablet";
        private const string BUNDLE_ID_PHONE = "instructionmodalphone";

        public static InstructionPopup Create(UILayer uiLayer, object parameters)
        {
            // The parameters arrive untyped. Anything other than InstructionPopup.Parameters
            // becomes null here, and the field reads below need a non-null value.
            InstructionPopup.Parameters inputParameters = parameters as InstructionPopup.Parameters;

            GameObject prefab = Resources.Load<GameObject>(PrefabName);
            GameObject modalContainer = Instantiate(prefab);
            InstructionPopup instructionModal = modalContainer.GetComponent<InstructionPopup>();
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the modal canvas.
            modalContainer.transform.SetParent(uiLayer.modalCanvas.transform, false);

            instructionModal.m_title.text = inputParameters.m_title;
            instructionModal.m_message.text = inputParameters.m_message;
            instructionModal.Accept = inputParameters.m_acceptCallback;
            instructionModal.Cancel = inputParameters.m_cancelCallback;
            // Hide runs after the fields are set, so the popup is returned fully configured but
            // not visible.
            instructionModal.Hide();

            return instructionModal;
        }

        protected override void Awake()
        {
            base.Awake();

            // The serialized cancel button is wired to the inherited OnCancelButton once the base
            // modal has initialised.
            m_cancelButton.onClick.AddListener(OnCancelButton);
        }

        public new class Parameters : Modal.Parameters
        {

        }
    }
}
