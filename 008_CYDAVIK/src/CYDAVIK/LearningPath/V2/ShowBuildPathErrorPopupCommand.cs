using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
    /// <summary>
    /// Carries no data; dispatching it just triggers the error popup.
    /// </summary>
    public class ShowBuildPathErrorPopupCommand : ICommand
    {
        // nothing needed -- its a trigger only type
    }
}
