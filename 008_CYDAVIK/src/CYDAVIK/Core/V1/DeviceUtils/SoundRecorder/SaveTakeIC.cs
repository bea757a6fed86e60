/*
 * Input command that saves one take of the shared recorder by index and returns no output
 * commands; it is not kept in history.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Saves the given take to disk. Not kept in history.
    /// </summary>
    public class SaveTakeIC : InputCommand
    {
        /// <summary>
        /// Captured at construction and passed unchanged to SaveTake.
        /// </summary>
        private readonly int m_takeIndex;

        public SaveTakeIC(int takeIndex)
        {
            m_takeIndex = takeIndex;
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            RecorderController.Instance.SaveTake(m_takeIndex);
            return new List<OutputCommand>();
        }
    }
}
