/*
 * An empty signal that makes every dot check whether it is current.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
    public class ShowCurrentPathDotIndicatorCommand : ICommand
    {
    }
}
