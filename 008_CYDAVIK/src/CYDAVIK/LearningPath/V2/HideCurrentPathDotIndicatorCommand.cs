/*
 * An empty command with no data; its type alone is the signal.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
    public class HideCurrentPathDotIndicatorCommand : ICommand
    {
    }
}
