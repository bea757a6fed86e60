/*
 * Binds the first-pet modal's controls: Accept and Cancel as GameObjects for pointer handlers,
 * Close and Overlay as Buttons, ItemGroup holding cards by child index, and TextInput holding the
 * name sent on adoption.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

namespace CYDAVIK.PetPark.V1.Modals
{
    public class PetParkFirstPetModalView : View, IPetParkFirstPetModalView
    {
        [ChildReference("Modal/panel/Accept")]
        public GameObject Accept { get; set; }

        [ChildReference("Modal/panel/Cancel")]
        public GameObject Cancel { get; set; }

        [ChildReference("Modal/panel/CloseTab")]
        public Button Close { get; set; }

        [ChildReference("BG_Overlay")]
        public Button Overlay { get; set; }

        [ChildReference("Modal/panel/Content/ItemGroup")]
        public Transform ItemGroup { get; set; }

        [ChildReference("Modal/panel/Content/NameInputField")]
        public TMP_InputField TextInput { get; set; }
    }
}
