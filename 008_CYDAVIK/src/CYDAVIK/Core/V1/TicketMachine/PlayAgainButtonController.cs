/*
 * A ticket machine button whose tap runs the shared click handling and then broadcasts a
 * PlayAgainSC message; on hold it plays the "playagain" sound through the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Synapse.V1.Classroom;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
    public class PlayAgainButtonController : TicketMachineButtonController
    {
        private void Awake()
        {
            m_soundId = "playagain";
        }

        protected override void OnPointerDidClick()
        {
            base.OnPointerDidClick();

            Transmitter.instance.Send(new PlayAgainSC());
            
        }

        protected override string GetAnalyticsID()
        {
            // Adds the activity type and the current cid from m_tmData, which the base click has
            // just refreshed.
            return string.Format("native ticket machine:native play again:native {0}:native {1}", m_tmData.activityType, m_tmData.currentCid.ToString());
        }

      
    }
}
