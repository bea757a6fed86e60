using System;
using UnityEngine;
using System.IO;

using Json = Newtonsoft.Json;

#if UNITY_WSA
public enum DocumentFolderType
{
}
#else
#endif
using FileSystem = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	/*! \class RecorderTake  
		\brief Contains all take related parameters.

		This class contains all information that relates to one recorded audio fragment. Class has it's own save/load
		methods to save satel file with take parameters and converted wave data.
	*/
	public class RecorderTake 
	{
	    class TakeSettings
	    {
	        public int takeIndex { get; set; }
	        public string name { get; set; }
	        public string sessionName { get; set; } 
	        public DateTime dateRecorded { get; set; }
	        public float length { get; set; }
	    }

	    TakeSettings takeSettings;
		public RecorderTake()
		{
			takeSettings = new TakeSettings();
		}

	    public RecorderTake(AudioClip clip, int index, string takeName, string session) 
	    {
	        audioClip = clip;
	        takeSettings = new TakeSettings();
	        takeIndex = index;
	        name = takeName;
	        sessionName = session;
	        dateRecorded = DateTime.Now;
	        length = audioClip.length;

	        SetSettings();
	    }


	    
	    #region Getters/Setters
	    public AudioClip audioClip { get; set; } // Recorded audio clip
        public int takeIndex { get; private set; }
		string m_name;
		public string name
		{
			get { return m_name; }
			set 
			{ 
				m_name = value; takeSettings.name = m_name; 
			}
		}
	    public string sessionName { get; private set; }
	    public DateTime dateRecorded { get; private set; }
	    public float length { get; private set; }
	    #endregion
	    
	    void SetSettings()
	    {
	        takeSettings.dateRecorded = dateRecorded;
	        takeSettings.length = length;
	        takeSettings.sessionName = sessionName;
	        takeSettings.takeIndex = takeIndex;
	    }

		/// <summary>
		/// Save the take to the file.
		/// </summary>
		/// <returns><c>true</c>, if save was successful, <c>false</c> otherwise.</returns>
		/// <param name="path">Local file path.</param>
		public bool Save(string path)
        {
			string stringData = Json.JsonConvert.SerializeObject(takeSettings);
			string fileName = string.Empty;
            bool success = false;
            if(name != null)
            {
				fileName = name + "_" + dateRecorded.ToString().Replace(":", "_").Replace(".", "_").Replace("/", "_").Replace(" ", "_");
				if(stringData != null)
				{
					FileSystem.instance.SaveFile(DocumentFolderType.PERSISTENT_DATA, Path.Combine(path, fileName + ".json"), stringData);
				}
				else
				{
					Debug.Log("No JSon data.");
				}
            }

			if(audioClip != null)
			{
				success = WavSaver.SaveWav(Path.Combine(path,fileName), audioClip);
			}
			else
			{
				Debug.Log("Audio clip is null.");
			}
            return success;
        }

        public byte[] Load(string path)
        {
            string fileName = string.Empty;

            if(name != null)
            {
				fileName = name + "_" + dateRecorded.ToString().Replace(":", "_").Replace(".", "_").Replace("/", "_").Replace(" ", "_");
				fileName = Path.Combine(path, fileName);
            }

            byte [] bytes = WavSaver.GetByteData(fileName);

            return bytes;
        }

		/// <summary>
		/// Delete the specified take.
		/// </summary>
		/// <param name="path">Path.</param>
		public void Delete(string path)
		{
			string fileName = string.Empty;

			if(name != null)
			{
				fileName = name + "_" + dateRecorded.ToString().Replace(":", "_").Replace(".", "_").Replace("/", "_").Replace(" ", "_");
				fileName = Path.Combine(path, fileName);
			}
			//DeleteFile
			FileSystem.instance.DeleteFile(DocumentFolderType.PERSISTENT_DATA, fileName + ".json");
			WavSaver.Delete(fileName);
		}
	}
}
