using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with the View for the Pet Selector
    /// </summary>
    public interface IPetSelectionView : IView
    {
        /// <summary>
        /// The open button is an Image with a label, so it is not a Button.
        /// </summary>
        Image OpenButton { get; }
        TextMeshProUGUI OpenButtonText { get; }
        /// <summary>
        /// The drawer is opened and closed through this Animator.
        /// </summary>
        Animator DrawerAnimator { get; }
        Transform PetScrollContainer { get; }
        Button CloseButton { get; }
        Button Overlay { get; }
    }
}
