/*
 * Command describing an image being preloaded: the screen id, the file name, an id and a flag
 * marking it as a question image. All four values are settable after construction.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentPreloadingImageCommand : ICommand {
        public AssessmentPreloadingImageCommand(int screenId, string filename, int id, bool isQuestion) {
            ScreenId = screenId;
            Filename = filename;
            Id = id;
            IsQuestion = isQuestion;
        }

        public int ScreenId { get; set; }

        public string Filename { get; set; }
        public int Id { get; set; }
        public bool IsQuestion { get; set; }
    }
}
