/*
 * Input command that stops the shared recorder's running recording and returns no output commands;
 * it is not kept in history.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Stops the running recording. Not kept in history.
    /// </summary>
    public class StopSoundRecordingIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            RecorderController.Instance.StopRecording();
            return new List<OutputCommand>();
        }
    }
}
