using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    /// <summary>
    /// A trigger only; handlers get no details about the lesson.
    /// </summary>
    public class LessonCompleteCommand : ICommand
    {
        // no need for any data, just the trigger is all that matters in this case
    }
}
