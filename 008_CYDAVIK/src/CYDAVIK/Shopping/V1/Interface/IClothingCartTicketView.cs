/*
 * Declares the ticket's view: a CartTicket, a base Animation and a TextMeshPro price text.
 */
using CYDAVIK.IOC.V1.UI;
using TMPro;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCartTicketView : IView
    {
        CartTicket CartTicket { get; set; }
        Animation BaseAnimation { get; set; }
        TextMeshProUGUI TextPrice { get; set; }
    }
}
