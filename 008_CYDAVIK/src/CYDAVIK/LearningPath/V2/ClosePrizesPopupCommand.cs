/*
 * Holds no data; dispatching an instance is the whole message.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public class ClosePrizesPopupCommand : ICommand
    {
    }
}
