/*
 * Empty signals. On them, the UI controller stops or starts the reopening of the last popup.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
    public class PopupShownSignal : ICommand
    {

    }

    public class PopupHiddenSignal : ICommand
    {

    }
}
