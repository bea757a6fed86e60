/*
 * Input command that turns the shared recorder off and returns an empty list, so no output
 * commands follow; it is not kept in history.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Turns the recorder off. Not kept in history.
    /// </summary>
    public class DisableSoundRecorderIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            RecorderController.Instance.DisableRecording();
            return new List<OutputCommand>();
        }
    }
}
