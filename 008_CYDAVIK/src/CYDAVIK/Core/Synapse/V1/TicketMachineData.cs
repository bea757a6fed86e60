using System.Collections.Generic;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// What the ticket machine shows after an activity: the tickets won and the new total, the
    /// activity, where Continue and More lead, and how the machine is layered.
    /// </summary>
    public class TicketMachineData
    {
        public int numberOfTickets;
        public int totalNumOfTickets;

        public int currentCid;
        public string activityType;

        public string continueUrl;
        public string continueImg;
        public string continueSound;

        public string moreType;
        public string moreText;
        public string moreImage;
        public string moreSound;
        public string moreUrl;

        /// <summary>
        /// Navigation parameters Continue passes on (e.g. the "zone" to return to).
        /// </summary>
        public Dictionary<string, string> parameters;

        /// <summary>
        /// Shown unless the activity turns it off.
        /// </summary>
        public bool hasFavoritesButton = true;
        public bool hidePlayAgainButton;

        public bool activityCompleted;
        public bool doNotPlayFiveTimeAudio;

        /// <summary>
        /// Layer and sorting layer applied to the machine when set.
        /// </summary>
        public string layerToSet;
        public string sortLayerToSet;
        public int sortLayerDepthToSet;
    }
}
