using CYDAVIK.DalneTia.AnimalPages;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities
{
    /// <summary>
    /// Handles button inputs for the Activities button
    /// </summary>
    [ButtonHandlerClass("Activities")]
    public class ActivitiesButtonHandler : ButtonWithParametersHandler
    {
        /// <summary>
        /// Button pressed
        /// </summary>
        /// <param name="sender">Object</param>
        public override void OnHold(GameObject sender)
        {
            // Content audio is stopped before the base hold handling, so a previewed sound does
            // not overlap any content clip still playing.
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            base.OnHold(sender);
        }

        /// <summary>
        /// Button has been clicked by the player
        /// </summary>
        /// <param name="sender">Sender of the button tap event</param>
        public override void OnButtonClicked(GameObject sender)
        {
            // The base click handling runs first, then the popup command is sent using this
            // handler's name.
            base.OnButtonClicked(sender);
            
            //Send out the command to show the popup
            Transmitter.instance.Send(new LoadActivityPopupSC(name));
        }
    }
}
