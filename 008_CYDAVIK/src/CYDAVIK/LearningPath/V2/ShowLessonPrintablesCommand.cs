/*
 * Defines the commands for the printables popup, sent through the command dispatcher.
 * ShowLessonPrintablesCommand and PrintableSelectedCommand carry a lesson or an activity. The
 * closed and difficulty-changed commands carry no data: their arrival alone signals the event.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public class ShowLessonPrintablesCommand : ICommand
    {
        /// <summary>
        /// The controller reads Lesson.Printables from this to build the activity list.
        /// </summary>
        public ILessonInfo Lesson { get; private set; }

        public ShowLessonPrintablesCommand(ILessonInfo lesson)
        {
            Lesson = lesson;
        }
    }

    public class PrintableSelectedCommand : ICommand
    {
        public IActivityInfo Activity { get; private set; }

        public PrintableSelectedCommand(IActivityInfo activity)
        {
            Activity = activity;
        }
    }

    /// <summary>
    /// Dispatched by the view once its hide animation completes.
    /// </summary>
    public class PrintablesPopupClosedCommand : ICommand
    {

    }

    /// <summary>
    /// Receivers read the chosen level from the view's SelectedPrintableDifficulty, not from this
    /// command.
    /// </summary>
    public class PrintableSelectedDifficultyChangedCommand : ICommand
    {

    }
}
