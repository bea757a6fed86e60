/*
 * Shows the end-of-activity modal where the user saves the drawing to the server, prints it, or
 * turns it into a puzzle. Create loads the prefab under the UI layer's modal canvas and stores the
 * puzzle flag and UI layer in static fields, which Start and the confirmation dialogs read later.
 * On Start the modal hides its sibling modals and has ArtActivitySaver merge all drawing layers
 * into one texture; every button does nothing useful until that texture exists. Save and
 * make-puzzle subscribe to the saver's ArtSaved event for a single upload. The saved result then
 * either opens a ConfirmSavingDilaog or sends a navigation request to the puzzle scene with the
 * uploaded image path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace CYDAVIK.Art.V1.EndDialog
{
    public class ArtActivityEndDilaog : Modal
    {
        #region Static Member Variable

        static readonly string ASSET_END_DIALOG = "ArtAcrtivityEndModal";
        public static readonly string BUNDLE_KEY = "savingdialogui";
        static readonly string PUZZLE_SCENE_NAME = "JigsawMain";
        public static readonly string PREFAB_NAME = "ArtAcrtivityEndModal";

        public static readonly string MESSAGE_END_MODAL = "Save, Print or Make Puzzle";
        public static readonly string MESSAGE_SAVE_CONFIRMATION_MODAL = "Your picture has been saved.";                                // message for save confirm
        public static readonly string MESSAGE_SAVE_FAILED_MODAL = "Save Failed";

        #endregion

        #region Serialized Member Variable

        [SerializeField]
        protected Button m_closeButton;

        [SerializeField]
        protected TextButton m_saveButton;

        [SerializeField]
        protected TextButton m_printButton;

        [SerializeField]
        protected TextButton m_makePuzzleButton;

        [SerializeField]
        protected Image m_previewImage;

        #endregion

        #region Member Variables

        /// <summary>
        /// Static, so it is shared by every instance; Create sets it and Start copies it onto the
        /// make-puzzle button's interactable state.
        /// </summary>
        static bool m_isActiveMakePuzzle;

        /// <summary>
        /// Static UI layer that Create stores and both confirmation dialogs are created on;
        /// OnDestroy clears it.
        /// </summary>
        static  UILayer m_uiLayer;

        /// <summary>
        /// Resolved again by InitArtActivitySaver before every action. If no DrawingController
        /// exists it keeps its previous value, which may still be null.
        /// </summary>
        ArtActivitySaver m_activitySaver = null;
        #endregion

        #region Events / Delegate
        /// <summary>
        /// Optional hooks raised after a save completes and after a print request; a null hook is
        /// skipped.
        /// </summary>
        public Action SavePicture;
        public Action PrintPicture;
        public Action CloseSaveConfirmationModal;
        public Action ClosePrintConfirmationModal;
        #endregion

        #region Unity LifeCycle
        /// <summary>
        /// Button listeners are wired here, once per instance, and the saver is looked up early so
        /// Start can begin merging with it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_closeButton.onClick.AddListener(this.OnCloseButton);
            m_saveButton.onClick.AddListener(this.OnSaveButton);
            m_printButton.onClick.AddListener(this.OnPrintButton);
            m_makePuzzleButton.onClick.AddListener(this.OnMakePuzzleButton);
            InitArtActivitySaver();

        }

        /// <summary>
        /// Start runs after Create has returned, so the static puzzle flag set there is already in
        /// place when it is read here.
        /// </summary>
        private void Start()
        {
            m_makePuzzleButton.GetComponent<Button>().interactable = m_isActiveMakePuzzle;
            int savedIndex = this.transform.GetSiblingIndex();

            GameObject modalCanvas = this.transform.parent.gameObject;
            // Deactivates every other child of the modal canvas so that only this dialog stays
            // visible; its own index is skipped.
            for(int i = 0; i < modalCanvas.transform.childCount; i++)
            {
                if(i != savedIndex)
                {
                    modalCanvas.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            // Starts the layer merge and shows the loading indicator; the saver's IsArtReady stays
            // false until the merged texture arrives.
            m_activitySaver.SaveArtActivityToTexture();
        }

        /// <summary>
        /// The dialog is returned hidden, so the caller must show it. Both static fields are
        /// overwritten on every call, even if an earlier dialog still exists.
        /// </summary>
        public static ArtActivityEndDilaog Create(UILayer uiLayer, bool isActiveMakePuzzle)
        {
            GameObject assetAcceptability = Resources.Load<GameObject>(ASSET_END_DIALOG);
            GameObject instance = GameObject.Instantiate(assetAcceptability);

            ArtActivityEndDilaog alert = instance.GetComponent<ArtActivityEndDilaog>();        

            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the canvas.
            instance.transform.SetParent(uiLayer.modalCanvas.transform, false);      
            alert.SetTitle(string.Empty);
            alert.SetMessage(MESSAGE_END_MODAL);

            m_isActiveMakePuzzle = isActiveMakePuzzle;    
            m_uiLayer = uiLayer;
            alert.Hide();

            return alert;
        }

        /// <summary>
        /// Only the first DrawingController found is used, because the loop breaks at once. An
        /// existing saver found by its object name is reused; otherwise a new one is created under
        /// that controller.
        /// </summary>
        void InitArtActivitySaver()
        {
            CYDAVIK.Core.V1.Doodle.DrawingController[] drawingController = GameObject.FindObjectsOfType<CYDAVIK.Core.V1.Doodle.DrawingController>();
            CYDAVIK.Core.V1.Doodle.DrawingController foundObj = null;
            foreach (CYDAVIK.Core.V1.Doodle.DrawingController t in drawingController)
            {
                foundObj = t; 
                break;
            }
            if(foundObj != null)
            {
                m_activitySaver = ArtActivitySaver.Find();
                if (m_activitySaver == null)
                {
                    m_activitySaver = ArtActivitySaver.Create(foundObj.transform);
                }
            }
        }

        void OnCloseButton()
        {
            OnCancelButton();
        }

        #endregion
        #region Implement Method
        void OnSaveButton()
        {
            // The indicator is turned on before the readiness check and turned off again if the
            // art is not ready yet.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
            InitArtActivitySaver();
            if (m_activitySaver != null && m_activitySaver.IsArtReady())
            {
                // The handler unsubscribes itself when it runs, so repeated saves do not stack
                // duplicate callbacks.
                m_activitySaver.ArtSaved += OnSaveArt;
                m_activitySaver.SaveArtActivityToServer();
            }
            else
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            }
        }
        /// <summary>
        /// Runs for both success and failure payloads and picks the confirmation text from
        /// m_success.
        /// </summary>
        void OnSaveArt(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload)
        {
            m_activitySaver.ArtSaved -= OnSaveArt;

            UnityEngine.Debug.Log(JsonConvert.SerializeObject(payload));

            if(SavePicture != null)
            {
                SavePicture();
            }
            string message = payload.m_success ? MESSAGE_SAVE_CONFIRMATION_MODAL : MESSAGE_SAVE_FAILED_MODAL;
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            ShowSaveArtConfirmDialog(message);
        }

        /// <summary>
        /// Success sends a navigation request to the puzzle scene. Failure shows the failure dialog
        /// instead and stops there.
        /// </summary>
        void OnSaveArtMakePuzzle(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload)
        {
            m_activitySaver.ArtSaved -= OnSaveArtMakePuzzle;
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            if (!payload.m_success)
            {
                string message = MESSAGE_SAVE_FAILED_MODAL;
                ShowMakePuzzleConfirmDialog(message);
                return;
            }
            UnityEngine.Debug.Log(JsonConvert.SerializeObject(payload));

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // The puzzle scene receives the uploaded image path and the scene to return to
            // afterwards.
            parameters.Add("imgurl", payload.m_payload.m_mediaPath);
            parameters.Add("continueTo", SceneLoader.instance.LastSceneName);

            Transmitter.instance.Send(new NavigationEventRequestedSC(PUZZLE_SCENE_NAME, parameters));
        }

        void ShowSaveArtConfirmDialog(string message)
        {
            CYDAVIK.Core.V1.UI.Modal.Parameters alert = new CYDAVIK.Core.V1.UI.Modal.Parameters();
            alert.m_title = string.Empty;
            alert.m_message = message;

            // Null callbacks mean closing the save confirmation triggers nothing further here.
            alert.m_acceptCallback = null;

            alert.m_cancelCallback = null;

            ConfirmSavingDilaog dialog = ConfirmSavingDilaog.Create(m_uiLayer, alert);
            m_uiLayer.ShowModal(dialog);
            dialog.Show();
        }
        void ShowMakePuzzleConfirmDialog(string message)
        {
            CYDAVIK.Core.V1.UI.Modal.Parameters alert = new CYDAVIK.Core.V1.UI.Modal.Parameters();
            alert.m_title = string.Empty;
            alert.m_message = message;
            // Both accept and cancel of the failure dialog lead to the same close handler.
            alert.m_acceptCallback = OnMakePuzzleConfirmationClose;
            alert.m_cancelCallback = OnMakePuzzleConfirmationClose;

            ConfirmSavingDilaog dialog = ConfirmSavingDilaog.Create(m_uiLayer, alert);
            m_uiLayer.ShowModal(dialog);
            dialog.Show();
        }

        void OnMakePuzzleButton()
        {
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
            InitArtActivitySaver();
            if (m_activitySaver != null && m_activitySaver.IsArtReady())
            {
                m_activitySaver.ArtSaved += OnSaveArtMakePuzzle;
                m_activitySaver.SaveArtActivityToServer();
            }
            else
            {
                CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            }
        }

        /// <summary>
        /// The PNG bytes go to the printer only when the merged art exists, but PrintPicture is
        /// raised either way.
        /// </summary>
        void OnPrintButton()
        {
            InitArtActivitySaver();
            if (m_activitySaver != null && m_activitySaver.IsArtReady())
            {
                byte[] data = m_activitySaver.GetArt().EncodeToPNG();
                MobilePluginControl.instance.SendToPrinter_Bytes(data);
            }
            if (this.PrintPicture != null)
            {
                this.PrintPicture();
            }
        }

        void OnMakePuzzleConfirmationClose()
        {
            Debug.Log("OnSavingClose");
            if (CloseSaveConfirmationModal != null)
            {
                CloseSaveConfirmationModal();
            }
        }

        void OnPrintConfirmationClose()
        {
            Debug.Log("OnSavingClose");
            if (CloseSaveConfirmationModal != null)
            {
                CloseSaveConfirmationModal();
            }
        }

        /// <summary>
        /// Merges the layers with a callback, so the result arrives in FinishMergingLayer rather
        /// than as an output command.
        /// </summary>
        void SendToPrinter()
        {
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
            Facade.instance.Run(new MergeAllLayersDownIC(FinishMergingLayer));
        }

        void FinishMergingLayer(MergeAllLayersDownOC returnLayer)
        {
            byte[] data = returnLayer.mergedLayer.texture.EncodeToPNG();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            MobilePluginControl.instance.SendToPrinter_Bytes(data);
        }
        #endregion

        #region Life Cycle
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Clears the shared static so it no longer references the UI layer after this dialog
            // is destroyed.
            m_uiLayer = null;
        }
        #endregion
    }
}
