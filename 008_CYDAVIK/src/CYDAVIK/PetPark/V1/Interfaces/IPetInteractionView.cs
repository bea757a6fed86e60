/*
 * Settable references to the thought bubble and one GameObject per pet action: feed, water, wash,
 * play, petting, learn and celebrate.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using CYDAVIK.UIServices.V1.Interfaces;
    using UnityEngine;

	public interface IPetInteractionView : IView
    {
        GameObject ThoughtBubble { get; set; }
        GameObject ActionFeed { get; set; }
        GameObject ActionWater { get; set; }
        GameObject ActionWash { get; set; }
        GameObject ActionPlay { get; set; }
        GameObject ActionPetting { get; set; }
        GameObject ActionLearn { get; set; }
        GameObject ActionCelebrate { get; set; }
    }
}
