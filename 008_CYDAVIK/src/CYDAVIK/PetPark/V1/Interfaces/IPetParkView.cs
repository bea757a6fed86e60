/*
 * Declares the scene objects a Pet Park view exposes. These are the canvas, mood meter, pet spot,
 * interactions, thought bubble, interaction bar, name and pet selector as GameObjects, plus a back
 * Button, all settable.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the View for the Pet Park game
    /// </summary>
    public interface IPetParkView : IView
    {
        GameObject UICanvas { get; set; }
        GameObject MoodMeter { get; set; }
        GameObject PetSpot { get; set; }
        GameObject PetInteractions { get; set; }
        GameObject ThoughtBubble { get; set; }
        GameObject InteractionBar { get; set; }
        GameObject PetName { get; set; }
        GameObject PetSelector { get; set; }
        Button ButtonBack { get; set; }
    }
}
