using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract with the view of the Feed Interaction
    /// </summary>
    public interface IPetActionFeedView : IPetActionView, IView
    {
        /// <summary>
        /// The feed action works by drag: the cursor carries food that the detector catches over
        /// the bowl.
        /// </summary>
        Transform Cursor { get; set; }
        Image CursorImage { get; set; }
        Transform FoodSpawner { get; set; }
        Animation FoodBowl { get; set; }
        Transform FoodDetector { get; set; }
        Image FoodPile { get; set; }
    }
}
