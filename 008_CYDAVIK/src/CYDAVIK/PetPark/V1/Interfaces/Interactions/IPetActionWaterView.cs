/*
 * Declares the water action's view: a cursor and its image, an animated bowl, a RectTransform for
 * the water, a detector Transform and two hose attach points, A and B.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the View of the Pet Action Water
    /// </summary>
    public interface IPetActionWaterView : IPetActionView, IView
    {
        Transform Cursor { get; set; }
        Image CursorImage { get; set; }
        Animation WaterBowl { get; set; }
        RectTransform Water { get; set; }
        Transform WaterDetector { get; set; }
        Transform HoseAttachPointA { get; set; }
        Transform HoseAttachPointB { get; set; }
    }
}
