/*
 * A favorites popup built from code. Create stores the UI layer, parameters and callback in static
 * fields and loads the prefab from Resources through ResourceLoader. Because no bundle is used,
 * OnLoadFinish runs inside Create: it instantiates the prefab, fills and retranslates the title
 * and message, wires Accept to the OK handler, parents the popup to the modal canvas, shows it and
 * invokes the callback. The instance's Awake wires a button that navigates to the favorites page,
 * and hides that button when the page is blacklisted.
 */
using System;

using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Synapse.V1.Classroom;
using CYDAVIK.Analytics.V1;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using TMPro;

namespace CYDAVIK.Core.V1.UI
{
    public class FavoritesPopupModal : Modal
    { 
        public static readonly string PREFAB_NAME = "FavoritesPopUp";
        private static readonly string m_PathToFavorites = "/html5/abc/myfavorites"; 

        /// <summary>
        /// Callback signature for creating a popup
        /// </summary>
        public delegate void OnFavPopupCreateFinish(FavoritesPopupModal popup);

        public Action OkClicked;

        [SerializeField]
        protected TextButton m_goToFavoritesButton;

        /// <summary>
        /// Static state is shared by every popup. A later Create overwrites the layer, parameters,
        /// callback and instance reference.
        /// </summary>
        private static FavoritesPopupModal modal;

        private static FavoritesPopupModal.OnFavPopupCreateFinish onCreateFinish;

        /// <summary>
        /// Shared reference for loading from code
        /// </summary>
        private static Modal.Parameters m_parameters;

        /// <summary>
        /// Shared reference for loading from code
        /// </summary>
        private static UILayer m_uiLayer;

        public static void Create(UILayer uiLayer, object parameters, FavoritesPopupModal.OnFavPopupCreateFinish onCreateFinishCallback)
        {
            // Callers must pass a Modal.Parameters, because OnLoadFinish reads its title and
            // message.
            m_parameters = parameters as Modal.Parameters;
            m_uiLayer = uiLayer;

            onCreateFinish = onCreateFinishCallback;

            TicketMachine.ResourceLoader resLoader = new TicketMachine.ResourceLoader(PREFAB_NAME);

            resLoader.LoadResource(OnLoadFinish);
        }



        private static void OnLoadFinish(UnityEngine.Object resource)
        {
            var go = Instantiate(resource) as GameObject;
            // Zeroed before parenting. SetParent with worldPositionStays false keeps this value,
            // so the popup ends up at the canvas's local origin.
            go.transform.position = Vector3.zero;

            modal = go.GetComponent<FavoritesPopupModal>();

            modal.m_titlePro.text = m_parameters.m_title;
            modal.m_messagePro.text = m_parameters.m_message;

            // Translation is refreshed after the text is assigned, on whichever of the two labels
            // carries the ticket machine translation component.
            if (modal.m_titlePro.GetComponent<TextToTranslate_TicketMachine>() != null)
            {
                modal.m_titlePro.GetComponent<TextToTranslate_TicketMachine>().RefreshDumpKeyAndTranslate();
            }
            if (modal.m_messagePro.GetComponent<TextToTranslate_TicketMachine>() != null)
            {
                modal.m_messagePro.GetComponent<TextToTranslate_TicketMachine>().RefreshDumpKeyAndTranslate();
            }
            // OK reports a tab click on the ticket machine found at that moment.
            modal.Accept = OnOkButtonClicked;

            go.transform.SetParent(m_uiLayer.modalCanvas.transform, false);

            m_uiLayer.ShowModal(modal);
            onCreateFinish.Invoke(modal);

        }

        protected override void Awake()
        {
            // Awake runs during Instantiate in OnLoadFinish, so the button is wired, and possibly
            // hidden, before the title and message are filled.
            m_goToFavoritesButton.onClick.AddListener(OnGoToFavoritesButtonClick);
            if (SceneChecker.instance.IsBlacklisted(m_PathToFavorites))
            {

                m_goToFavoritesButton.gameObject.SetActive(false);
            }
            base.Awake();
          
        }

        private static void OnGoToFavoritesButtonClick()
        {
            // Uses the default constructor and sets only the scene, to the favorites path.
            NavigationEventRequestedSC navigationEvent = new NavigationEventRequestedSC();
            navigationEvent.m_scene = m_PathToFavorites;
            Transmitter.instance.Send(navigationEvent);
        }


        private static void OnOkButtonClicked()
        {
            TicketMachine.TicketMachine.Find().TabClicked();
        }


        public override void HandleNativeBackButtonPressed()
        {
            // Do nothing
        }
    }
}
