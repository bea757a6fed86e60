/*
 * My Tickets button view with three Graphic ticket elements and the button itself.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IMyTicketsButtonView : IView
    {
        Graphic Tickets1 { get; set; }
        Graphic Tickets2 { get; set; }
        Graphic Tickets3 { get; set; }
        Button MyTicketsButton { get; set; }
    }
}
