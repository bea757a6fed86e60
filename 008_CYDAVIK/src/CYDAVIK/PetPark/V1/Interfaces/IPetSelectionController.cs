using CYDAVIK.UIServices.V1.Interfaces;
using System;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    public delegate void PetSelectorOpenStateChangeHandler(bool isOpen);
    
    /// <summary>
    /// Contract with a class which handles behavior for the Pet Selector
    /// </summary>
    public interface IPetSelectionController : IViewController
    {
        /// <summary>
        /// Raised with the chosen pet id; OpenStateChanged reports the drawer opening or closing.
        /// </summary>
        event PetSelectedHandler PetWasSelected;
        event PetSelectorOpenStateChangeHandler OpenStateChanged;
        
        /// <summary>
        /// successCallback is optional and runs after the cards are built.
        /// </summary>
        void Populate(Action successCallback = null);
        void RefreshActivePetData();
        void Show();
        void Hide();

        /// <summary>
        /// Enables or disables the button that opens the drawer.
        /// </summary>
        void SetButtonEnabled(bool value);
    }
}
