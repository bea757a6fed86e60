/*
 * Clothing cart ticket view that binds, through child paths, the ticket component, the animation
 * on Base and the price text under Base/ItemPrice.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using TMPro;
using UnityEngine;
namespace CYDAVIK.Shopping.V1
{
    public class ClothingCartTicketView : View, IClothingCartTicketView
    {
        public ClothingCartTicketView() : base()
        {
        }


        [ChildReference("")]
        public CartTicket CartTicket { get; set; }

        [ChildReference("Base")]
        public Animation BaseAnimation { get; set; }


        [ChildReference("Base/ItemPrice")]
        public TextMeshProUGUI TextPrice { get; set; }
    }

}
