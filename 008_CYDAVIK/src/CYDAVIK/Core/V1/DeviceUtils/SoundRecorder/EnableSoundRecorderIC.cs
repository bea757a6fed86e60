using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Turns the recorder back on. Not kept in history.
    /// </summary>
    public class EnableSoundRecorderIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            RecorderController.Instance.EnableRecording();
            return new List<OutputCommand>();
        }
    }
}
