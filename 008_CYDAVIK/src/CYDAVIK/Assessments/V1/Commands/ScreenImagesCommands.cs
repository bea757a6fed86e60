/*
 * Two screen image commands. The first reports that a named file finished loading. The second
 * announces a load starting, with its screen id, file name, id and question flag, the same fields
 * the preloading image command carries.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Commands {
    public class ScreenImageLoadedCommmand : ICommand {
        public ScreenImageLoadedCommmand(string filename) {
            Filename = filename;
        }

        public string Filename { get; set; }
    }

    public class ScreenImageLoadingCommmand : ICommand {
        public ScreenImageLoadingCommmand(int screenId, string filename, int id, bool isQuestion) {
            Filename = filename;
            ScreenId = screenId;
            Id = id;
            IsQuestion = isQuestion;
        }

        public string Filename { get; set; }
        public int ScreenId { get; set; }
        public int Id { get; set; }
        public bool IsQuestion { get; set; }
    }
}
