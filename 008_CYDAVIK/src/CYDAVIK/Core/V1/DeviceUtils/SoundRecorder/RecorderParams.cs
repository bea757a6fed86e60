using System;
using System.Collections.Generic;
using Json = Newtonsoft.Json;

#if UNITY_WSA
public enum DocumentFolderType
{
}
#else
#endif
namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder 
{
	/*! \class RecorderParams  
		\brief Container class for recorders parameters

		This class holds all audio recording parameters \see RecorderController. It's neccessary to keep in mind 
		that some parameters being a variables are static
	*/
    public class RecorderParams
    {
        public RecorderParams()
        {
			bitDepth = 16;
			samplingFrequency = 22400;
        }
        
        #region Getters/Setters
        public int bitDepth { get; set; }
        public int maxMaxNumOfTakes { get; set; }
        public int maxMaxRecordingDuration { get; set; }
        public string micName { get; set; }
        public int recordingDuration { get; set; }
        public int samplingFrequency { get; set; }
        public bool saveAfterComplete { get; set; }
        public string targetLocation { get; set; }
        public float volume { get; set; }

		/// <summary>
		/// Gets the available microphones.
		/// </summary>
		/// <value>Returns a list of currently connected and avalible microphones.</value>
        public List<string> availableMicrophones
        {
			get
			{
				string[] m_devices = UnityEngine.Microphone.devices;
				List<String> m_micros = new List<String>();
				for(int idx = 0; idx < m_devices.Length; idx++)
				{
					m_micros.Add(m_devices[idx]);
				}
				return m_micros;
			}
        }
		#endregion
    }
}
