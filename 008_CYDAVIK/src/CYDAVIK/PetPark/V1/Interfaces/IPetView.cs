using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with the View for the Pet for the Pet Park
    /// </summary>
    public interface IPetView : IView
    {
        /// <summary>
        /// Pet is settable, so a newly chosen pet's object can be swapped in.
        /// </summary>
        GameObject Pet { get; set; }
    }
}
