/*
 * Declares the interaction bar's view: a read-only GraphicRaycaster and CanvasGroup, plus one
 * settable button GameObject for each of feed, water, wash, play and learn.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract with the View for an Interation Bar
    /// </summary>
    public interface IInteractionBarView : IView
    {
        GraphicRaycaster Raycaster { get; }
        CanvasGroup CanvasGroup { get; }
        GameObject FeedButton { get; set; }
        GameObject WaterButton { get; set; }
        GameObject WashButton { get; set; }
        GameObject PlayButton { get; set; }
        GameObject LearnButton { get; set; }
    }
}
