namespace CYDAVIK.StudentHomepage.V1.UI
{
    using CYDAVIK.StudentHomepage.V1.Interfaces;
    using CYDAVIK.UIServices.V1.Core;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// My tickets button view.
    /// </summary>
    public class MyTicketsButtonView : CYDAVIK.UIServices.V1.Core.View, IMyTicketsButtonView
    {
        /// <summary>
        /// Icons of the tickets with random rarity.
        /// </summary>
        /// <value>The ticket icon.</value>
        [ChildReference("MyTickets1")]
        public Graphic Tickets1 { get; set; }
        /// <summary>
        /// Each child must exist under the view; RandomizeImage hides all three before showing one.
        /// </summary>
        [ChildReference("MyTickets2")]
        public Graphic Tickets2 { get; set; }
        [ChildReference("MyTickets3")]
        public Graphic Tickets3 { get; set; }

        /// <summary>
        /// With no path given, the button is expected on the view object itself.
        /// </summary>
        [ChildReference]
        public Button MyTicketsButton { get; set; }
    }
}
