using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Expecpted event hander for a button click for an Interaction Bar Button 
    /// </summary>
    /// <param name="interactionType">String ref to the interaction for the button clicked</param>
    public delegate void InteractionBarButtonEventHandler(string interactionType);
    
    /// <summary>
    /// Contract with a class which handles behavior for an Interaction Bar Button
    /// </summary>
    public interface IInteractionBarButtonController : IViewController
    {
        /// <summary>
        /// Clicked and Held are separate events, so a long press can act differently from a tap.
        /// </summary>
        event InteractionBarButtonEventHandler Clicked;
        event InteractionBarButtonEventHandler Held;
        string InteractionType { get; set; }
        
        /// <summary>
        /// The mood comes as a string matching the API mood constants.
        /// </summary>
        void UpdateMood(string moodValue);
        /// <summary>
        /// completeCallback runs once the image is set.
        /// </summary>
        void SetImage(string fullPath, System.Action completeCallback);
        void SetEnabled(bool value);
    }
}
