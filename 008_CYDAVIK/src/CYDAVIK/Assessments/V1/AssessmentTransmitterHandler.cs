/*
 * Bridges events from a transmitter to assessment commands: native back-button presses become
 * BackButtonPressedCommand dispatches, unless a popup is open. The constructor subscribes three
 * listeners and Dispose removes them. Two of the listeners only flip a shared popup flag, and the
 * back-button listener reads that flag to decide whether to dispatch.
 */
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using System;

namespace CYDAVIK.Assessments.V1
{
    /// <summary>
    /// To avoid the CoreGameLibrary getting coupled with Assessments, we listen to commands coming from the CoreGameLibrary and send commands back depending on what we need
    /// </summary>
    public class AssessmentTransmitterHandler : IDisposable
    {
        //----------------------------------------------------------
        // Variables
        //----------------------------------------------------------
        private ITransmitter _transmitter;
        /// <summary>
        /// Set by injection rather than by the constructor, so it is null until injection has run.
        /// </summary>
        [Inject]
        private ICommandDispatcher _commandDispatcher;
        //Avoid sending commands while a popup is shown.
        private bool _handlingPopup;

        //----------------------------------------------------------
        // Constructor
        //----------------------------------------------------------
        public AssessmentTransmitterHandler(ITransmitter transmitter)
        {
            _transmitter = transmitter;
            // Subscriptions are made in the constructor; the instance keeps receiving transmitter
            // events until Dispose is called.
            _transmitter.AddListener<NativeBackButtonPressedSC>(OnBackButtonPressed);
            _transmitter.AddListener<PopupInstantiatedSC>(OnPopupInstantiated);
            _transmitter.AddListener<AllPopupsDestroyedSC>(OnAllPopupsDestroyed);
        }

        /// <summary>
        /// Removes exactly the three listeners the constructor added.
        /// </summary>
        public void Dispose()
        {
            _transmitter.RemoveListener<NativeBackButtonPressedSC>(OnBackButtonPressed);
            _transmitter.RemoveListener<PopupInstantiatedSC>(OnPopupInstantiated);
            _transmitter.RemoveListener<AllPopupsDestroyedSC>(OnAllPopupsDestroyed);
        }

        private void OnBackButtonPressed(NativeBackButtonPressedSC command)
        {
            // A press that arrives while a popup is open is dropped, not queued for later.
            if (!_handlingPopup) 
            {
                _commandDispatcher.Dispatch<BackButtonPressedCommand>(new BackButtonPressedCommand());
            }
        }

        private void OnPopupInstantiated(PopupInstantiatedSC command)
        {
            // This is a flag, not a counter: opening two popups and then getting one
            // AllPopupsDestroyedSC clears it.
            _handlingPopup = true;
        }

        private void OnAllPopupsDestroyed(AllPopupsDestroyedSC command)
        {
            _handlingPopup = false;
        }


    }
}
