/*
 * Two screen audio commands. The first reports a file's load result with a success flag, and the
 * second reports that a named file was played.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Commands {
    public class ScreenAudioLoadedCommmand : ICommand {
        public ScreenAudioLoadedCommmand(string filename, bool succes) {
            Filename = filename;
            Success = succes;
        }

        public string Filename { get; set; }
        public bool Success { get; set; }
    }

    public class ScreenAudioPlayedCommmand : ICommand {
        public ScreenAudioPlayedCommmand(string filename) {
            Filename = filename;
        }

        public string Filename { get; set; }
    }
}
