/*
 * Exposes a first-pet card's picture, bound to its child named Image, as PetImage.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.PetPark.V1.Modals
{
    public class PetParkFirstPetCardView : View, IPetParkFirstPetCardView
    {

        [ChildReference("Image")]
        public Image PetImage { get; set; }
    }
}
