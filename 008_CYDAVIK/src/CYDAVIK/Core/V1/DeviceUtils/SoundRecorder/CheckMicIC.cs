using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Checks that a microphone is there and may be used. Not kept in history.
    /// </summary>
    public class CheckMicIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            RecorderController.Instance.CheckHardware();
            return new List<OutputCommand>();
        }
    }
}
