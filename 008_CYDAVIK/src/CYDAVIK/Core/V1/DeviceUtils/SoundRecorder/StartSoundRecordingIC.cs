/*
 * Input command that starts a recording on the shared recorder and returns no output commands; it
 * is not kept in history.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Starts a recording with the given session parameters. Not kept in history.
    /// </summary>
    public class StartSoundRecordingIC : InputCommand
    {
        private readonly RecorderSessionParams m_sessionParams;
        private readonly int m_recordingDuration;
        private readonly bool m_autoSaveOnComplete;

        public StartSoundRecordingIC(RecorderSessionParams sessionParams, int recordingDuration, bool autoSaveOnComplete)
        {
            m_sessionParams = sessionParams;
            m_recordingDuration = recordingDuration;
            m_autoSaveOnComplete = autoSaveOnComplete;
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            // A null parameter set keeps the controller's current sessionParams; the new set is
            // stored before StartRecording, so the recording uses it.
            if (m_sessionParams != null)
            {
                RecorderController.Instance.sessionParams = m_sessionParams;
            }
            // The duration and the auto-save flag go through unchanged.
            RecorderController.Instance.StartRecording(m_recordingDuration, m_autoSaveOnComplete);
            return new List<OutputCommand>();
        }
    }
}
