/*
 * Builds a simple confirmation modal from a Modal.Parameters object. Create loads the prefab,
 * places it on the UI layer's modal canvas, copies title, message and both callbacks, and returns
 * it hidden. It then refreshes translation on the title, message and accept-button label wherever
 * those carry a TextToTranslate_ActivitiesEngines component.
 */
using UnityEngine;
using DG.Tweening;
using CYDAVIK.Core.V1.UI;


namespace CYDAVIK.Art.V1.EndDialog
{
    public class ConfirmSavingDilaog : Modal
    {
        public static readonly string PREFAB_NAME = "ConfirmSavingModal";
        static readonly string ASSET_SAVING_CONFIRM = "ConfirmSavingModal";

        [SerializeField]
        protected TextButton m_cancelButton;

        protected override void Awake()
        {
            base.Awake();
            // Adds the cancel button to the base Modal's cancel handling, which runs the Cancel
            // callback assigned in Create.
            m_cancelButton.onClick.AddListener(this.OnCancelButton);
        }

        public static ConfirmSavingDilaog Create(UILayer uiLayer, object parameters)
        {
            // The argument must be a Modal.Parameters; any other object becomes null here, and
            // reading its title then throws.
            Parameters parm = (parameters as Parameters);
            GameObject assetAcceptability = Resources.Load<GameObject>(ASSET_SAVING_CONFIRM);
            GameObject instance = GameObject.Instantiate(assetAcceptability);
            ConfirmSavingDilaog alert = instance.GetComponent<ConfirmSavingDilaog>();

            instance.transform.SetParent(uiLayer.modalCanvas.transform, false);
            alert.SetTitle(parm.m_title);
            alert.SetMessage(parm.m_message);

            // Either callback may be null, as in the plain save confirmation.
            alert.Accept = parm.m_acceptCallback;
            alert.Cancel = parm.m_cancelCallback;

            alert.Hide();

            // Translation is refreshed only after the new title and message are set, so it works
            // on the final text; a missing component is skipped.
            if(alert.m_titlePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>()!= null)
            {
                alert.m_titlePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>().RefreshDumpKeyAndTranslate();
            }
            if (alert.m_messagePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>() != null)
            {
                alert.m_messagePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>().RefreshDumpKeyAndTranslate();
            }

            if (alert.m_acceptButton.transform.GetComponentInChildren<TextToTranslate_ActivitiesEngines>() != null)
            {
                alert.m_acceptButton.transform.GetComponentInChildren<TextToTranslate_ActivitiesEngines>().RefreshDumpKeyAndTranslate();
            }           

            return alert;
        }
    }
}
