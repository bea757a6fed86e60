using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	public class MonoMVCSoundRecorderController : MonoBehaviour
	{
		const string CONTAINER_NAME = "SoundRecorderMVCController";
	    static MonoMVCSoundRecorderController m_instance;

		public static MonoMVCSoundRecorderController instance
		{
			get
			{
				return m_instance;
			}
		}

		
		public static MonoMVCSoundRecorderController Create(GameObject parentObject = null)
	    {
	        MonoMVCSoundRecorderController mono = null;

	        // Without a parent, a new host object named CONTAINER_NAME is created to carry the
	        // component.
	        if(parentObject == null)
	        {
	            parentObject = new GameObject(CONTAINER_NAME);
	        }

	        mono = parentObject.AddComponent<MonoMVCSoundRecorderController>();

            return mono;
	    }

		void Awake()
		{
		    // Last instance to wake wins; the static accessor is null until some instance has run
		    // Awake.
		    m_instance = this;
		}

		// Use this for initialization
		void Start () {
		}

		/// <summary>
		/// Starts the recording.
		/// </summary>
		/// <param name="recordingDuration">Recording duration.</param>
		/// <param name="autoSaveOnComplete">If set to <c>true</c> auto save on complete.</param>
        public void StartRecording(RecorderSessionParams sessionParams, int recordingDuration, bool autoSaveOnComplete)
		{
			// All calls only queue a command on the Facade; the effect happens in the matching
			// command class.
			Facade.instance.Run(new StartSoundRecordingIC(sessionParams, recordingDuration, autoSaveOnComplete));
		}

		/// <summary>
		/// Stops the recording.
		/// </summary>
		public void StopRecording()
		{
			Facade.instance.Run(new StopSoundRecordingIC());
		}

		public void DisabeRecording()
		{
			Facade.instance.Run(new DisableSoundRecorderIC());
		}

		public void EnabeRecording()
		{
			Facade.instance.Run(new EnableSoundRecorderIC());
		}

		/// <summary>
		/// Saves the take.
		/// </summary>
		/// <param name="takeIndex">Take index.</param>
		public void SaveTake(int takeIndex)
		{
			Facade.instance.Run(new SaveTakeIC(takeIndex));
		}

		/// <summary>
		/// Checks the microphone.
		/// </summary>
		public void CheckMicrophone()
		{
			Facade.instance.Run(new CheckMicIC());
		}
	}
}
