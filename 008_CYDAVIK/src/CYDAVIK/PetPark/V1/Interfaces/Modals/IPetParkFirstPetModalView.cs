using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Contract for the View for the modal which appears when no pets are found within the Pet Park
    /// </summary>
    public interface IPetParkFirstPetModalView : IView
    {
        /// <summary>
        /// The name is typed into TextInput, and Accept submits it.
        /// </summary>
        GameObject Accept { get; set; }
        GameObject Cancel { get; set; }
        Button Close { get; set; }
        Button Overlay { get; set; }
        
        Transform ItemGroup { get; set; }
        
        TMP_InputField TextInput { get; set; }
    }
}
