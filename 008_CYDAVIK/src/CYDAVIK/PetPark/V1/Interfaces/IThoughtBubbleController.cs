using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Expected event to be fired when Thought Bubble is clicked in the Pet Park
    /// </summary>
    /// <param name="interactionType">String ref to the interaction clicked</param>
    public delegate void ThoughtBubbleClickedEventHandler(string interactionType);

    /// <summary>
    /// Expected event to handle the clicking of a Thought Bubble in the Pet Park
    /// </summary>
    public interface IThoughtBubbleController : IViewController
    {
        /// <summary>
        /// The interaction type is handed back to callBack, so one handler can serve every bubble.
        /// </summary>
        void Show(string imagePath, string interactionType, string audioPath, ThoughtBubbleClickedEventHandler callBack);
        void Hide();
        /// <summary>
        /// Read IsOpen before Show to avoid stacking bubbles.
        /// </summary>
        bool IsOpen { get; }
    }
}
