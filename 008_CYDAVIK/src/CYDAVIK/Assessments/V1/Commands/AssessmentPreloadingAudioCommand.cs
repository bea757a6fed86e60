/*
 * Command naming an audio file being preloaded for a given screen id; both values can be changed
 * after construction.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentPreloadingAudioCommand : ICommand {
        public AssessmentPreloadingAudioCommand(int screenId, string filename) {
            ScreenId = screenId;
            Filename = filename;
        }

        public int ScreenId { get; set; }

        public string Filename { get; set; }
    }
}
