using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FileSystem = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem;

#if !UNITY_WSA
using System.IO;
using Newtonsoft.Json;
using MovementEffects;
#endif

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	/*! \class RecorderController  
		\brief Controls all recorder parameters. 
		
		Microphone recording can be turned on and off or handled some other way. Class RecorderController 
		holds all necessary data.
	*/
	[RequireComponent (typeof (AudioSource))]
    public class RecorderController : MonoBehaviour
    {
        const string NO_MICROPHONES = "No Microphones!";

        public static RecorderController Instance;

        AudioSource m_audioSource;
        RecorderParams m_recorderParams;
        RecorderSessionParams m_sessionParams;
        int m_lastTakeNum;
        int m_firstTakeNum;

        bool m_isRecording;
        bool m_noNewTakes;
        bool m_isInUse;
        bool m_isPlaying;
        bool m_autoSaveOnComplete;
        bool m_disabled;

        bool m_micIsAbsent;
        bool m_micDisappearedDuringRecording;
		bool m_realtimePlayback;

		public bool isHardwareAvailable
        {
            get 
			{ 
				return CheckHardware();
			}
        }
        public int maxMaxNumOfTakes
        {
            get { return m_recorderParams.maxMaxNumOfTakes; }
        }
        public bool isInUse
        {
            get { return m_isInUse; }
        }
        public bool isPlaying
        {
            get
            {
                return m_isPlaying;
            }
        }
        public string usedMic
        {
            get { return m_recorderParams.micName; }
        }
        public bool noNewTakes
        {
            get { return m_noNewTakes; }
        }
        public RecorderSessionParams sessionParams
        {
            get { return m_sessionParams; }
            set { m_sessionParams = value; }
        }

		public bool RealtimePlayback
		{
			get { return m_realtimePlayback; }
			set { m_realtimePlayback = value; }
		}
        #region Events

        // Disable/Enable events. Those are triggered when system is disabled by some error.
        public event Action OnDisable;
        public event Action OnEnable;

		public event Action OnError;
		public event Action OnRestore;

        public event Action OnStopRecording;
        public event Action OnStopPlayback;
        public event Action<RecorderParams> OnStartRecording;
        #endregion

        #region Session Dependend Fields
        /// <summary>
        /// Adds the take.
        /// </summary>
        /// <returns><c>true</c>, if take was added, <c>false</c> otherwise.</returns>
        /// <param name="newTake">New take.</param>
        bool AddTake(RecorderTake newTake)
        {
            bool success = true;

            if(m_sessionParams.overloadBehavior == TakesOverloadBehaviour.STOP_SESSION) 
            {
                if(newTake.takeIndex <= m_sessionParams.maxNumOfTakes)
                {
                    PushTakesUp(newTake);
                } 
                else 
                {
                    success = false;
                }

                if(newTake.takeIndex == m_sessionParams.maxNumOfTakes)
                {
                    m_noNewTakes = true;
                }
            } 
            else 
            {
                PushTakesUp(newTake);
            }

            return success;
        }

        void PushTakesUp(RecorderTake newTake)
        {
            int lastIndex = m_sessionParams.takes.Length-1;

            for (int i = 0; i <= lastIndex-1; i++) 
            {
                m_sessionParams.takes[i] = m_sessionParams.takes[i+1];
            }
            m_sessionParams.takes[lastIndex] = newTake;

            if(m_firstTakeNum > 0) 
            {
                m_firstTakeNum--;
            } 
        }
        #endregion

		#region Errors / Monitoring microphones
        void ErrorHappened()
        {
            if(OnError != null)
                OnError();
        }

        void MicRestored()
        {
			if(OnRestore != null)
				OnRestore();
		}

		/// <summary>
		/// Checks if user selected microphone is in the list of currently available microphones.
		/// </summary>
		/// <returns><c>true</c>, if is in list, <c>false</c> otherwise.</returns>
		bool SelectedMicIsInList()
		{
			bool ifInList = false;
			int lenght = Microphone.devices.Length;

			for ( int i = 0; i < lenght; i++) 
			{
			    if(m_recorderParams.micName == Microphone.devices[i])
			    {
			        ifInList = true;
			        break;
			    }
			}

		    return ifInList;
		}
		#endregion

		#region Public methods
        /// <summary>
        /// Checks the hardware availability.
        /// </summary>
        /// <returns><c>true</c>, if Recorder hardware is available, <c>false</c> otherwise.</returns>
		public bool CheckHardware()
		{
		    bool devAvailable = false;
			bool m_wasErrorHappened = m_micIsAbsent;
			bool m_micRemovedDuringRec = false;

			if(!CYDAVIK.UI.V1.MobilePluginControl.instance.HasRecordingPermission())
			{
				return false;
			}

		    if(m_micIsAbsent && Microphone.devices.Length > 0) 
		    {
		        if(m_recorderParams.micName != NO_MICROPHONES) 
		        {
		            devAvailable = SelectedMicIsInList();
		        } 
		        else 
		        {
		            m_recorderParams.micName = Microphone.devices[0];
		        }
		    }

		    if(m_isRecording) 
		    {
		        m_isRecording = Microphone.IsRecording(m_recorderParams.micName);
		        
		        if(!m_isRecording)
		        {
					devAvailable = SelectedMicIsInList();
					m_micRemovedDuringRec = true;
					m_micDisappearedDuringRecording = true;
		        }
		        else
		        {
		            devAvailable = true;
		        }
		    } 
		    else 
		    {
		        devAvailable = SelectedMicIsInList();
		    }

			if(!devAvailable || m_micRemovedDuringRec)
            {
                if(!m_wasErrorHappened && !devAvailable)
                {
                    m_micIsAbsent = true;
					ErrorHappened();
                }
            }

		    if(devAvailable)
		    {
				m_micIsAbsent = false;
				if(m_micDisappearedDuringRecording)
				{
					m_micDisappearedDuringRecording = false;
				}

				if(m_wasErrorHappened)
				{
					MicRestored();
				}
		    }

		    return devAvailable;
		}
		#endregion

        /// <summary>
        /// Initializes the parameters.
        /// </summary>
        void InitParams()
        {
            // init Max values
            m_recorderParams.maxMaxNumOfTakes = 10;
            m_recorderParams.maxMaxRecordingDuration = 100;

            if(Microphone.devices.Length > 0) 
            {
                m_recorderParams.micName = Microphone.devices[0];
            } 
            else 
            {
                m_recorderParams.micName = NO_MICROPHONES;
				ErrorHappened();
            }
            m_recorderParams.recordingDuration = m_recorderParams.maxMaxRecordingDuration;
            m_recorderParams.saveAfterComplete = false;
            m_recorderParams.targetLocation = string.Empty;
        }

        /// <summary>
        /// Recording timer.
        /// </summary>
        /// <returns>The timer.</returns>
        /// <param name="recordingTime">Recording time.</param>
        IEnumerator RecordingTimer(int recordingTime)
        {
            yield return new WaitForSeconds(recordingTime);
            StopRecording();
        }

        IEnumerator mobilePremissions()
        {
            // Try to ask for permissions
            yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);

            if (CYDAVIK.UI.V1.MobilePluginControl.instance.HasRecordingPermission())
            {
                Debug.Log("****** Have Recording permission");
            }
            else
            {
                Debug.Log("****** Do not have Recording permission");
            }

        }

        void Awake()
        {
            Instance = this;

            m_recorderParams = new RecorderParams();

            m_audioSource = GetComponent<AudioSource>();
            InitParams();
        }

        // Use this for initialization
        void Start()
        {
            StartCoroutine(mobilePremissions());

            LoadParams("RecorderParams");
        }

        void FixedUpdate()
        {
            if(m_isRecording || m_micDisappearedDuringRecording)
            {
                CheckHardware();
            }
        }

        #region Public methods
        /// <summary>
        /// Disables the recording.
        /// </summary>
        public void DisableRecording()
        {
            m_disabled = true; 

            if(OnDisable != null)
                OnDisable();
        }

        /// <summary>
        /// Enables the recording.
        /// </summary>
        public void EnableRecording()
        {
            m_disabled = false;

            if(OnEnable != null)
                OnEnable();
        }

        /// <summary>
        /// Starts the recording.
        /// </summary>
        /// <param name="recordingDuration">Recording duration.</param>
        /// <param name="autoSaveOnComplete">If set to <c>true</c> auto save on complete.</param>
        public void StartRecording(int recordingDuration = -1, bool autoSaveOnComplete = false)
        {
            
            // check if system is disabled
            if(m_disabled) 
            {
                Debug.LogWarning("Cannot record, system is disabled");
                StopRecording();
                return;
            }

            if(!isHardwareAvailable)
            {
                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send (new ShowMessageSC ("You have not enabled microphone input for this app.\nWithout the microphone this activity will not function properly.",
                    "Microphone Use", "Popup_GenericMessage", null, new List<string>(){"OK"}, null, typeof(Window), false));
                
                StopRecording();
                return;
            }

            m_autoSaveOnComplete = autoSaveOnComplete;

            // Check the recording duration
			if(recordingDuration < 0 || recordingDuration > m_recorderParams.maxMaxRecordingDuration) 
            {
                m_recorderParams.recordingDuration = m_recorderParams.maxMaxRecordingDuration;
            } 
            else 
            {
                m_recorderParams.recordingDuration = recordingDuration; //В секундах
            }

            // Prepare takes if they are null
            if (m_sessionParams.takes == null) 
            {
                int takesLength = m_sessionParams.maxNumOfTakes;
                if(takesLength == 0 || takesLength > m_recorderParams.maxMaxNumOfTakes) 
                {
                    takesLength = m_recorderParams.maxMaxNumOfTakes;
                }

                m_sessionParams.maxNumOfTakes = takesLength;
                m_lastTakeNum = takesLength-1;
                m_firstTakeNum = m_lastTakeNum;
                m_sessionParams.takes = new RecorderTake[takesLength];
            }

			m_audioSource.mute = !RealtimePlayback;
            m_audioSource.volume = 1.0f;
			m_audioSource.clip = Microphone.Start(m_recorderParams.micName, false, m_recorderParams.recordingDuration, m_recorderParams.samplingFrequency);

            // The wait for the first sample ends when the microphone stops, or after the recording's
            // length if the device delivers no samples.
            DateTime firstSampleDeadline = DateTime.Now.AddSeconds(m_recorderParams.recordingDuration);
            while (Microphone.IsRecording(m_recorderParams.micName) && Microphone.GetPosition(m_recorderParams.micName) <= 0 &&
                   DateTime.Now < firstSampleDeadline);

            m_audioSource.Play();

            // Set takeName
            string takeName = null;
            int takeIndex = m_sessionParams.nextTakeIndex; 

            if(m_sessionParams.autoAssignNames) 
            {
                takeName = m_sessionParams.currentSessionName+"_"+takeIndex;
            } 
            else 
            {
                takeName = UnityEngine.Random.Range(0, Int32.MaxValue).ToString();
            }

            m_sessionParams.currentTakeName = takeName;
           
            // Add new take to takes array
            RecorderTake newTake = new RecorderTake(m_audioSource.clip, takeIndex, m_sessionParams.currentTakeName, m_sessionParams.currentSessionName);

            if(!m_noNewTakes)
                AddTake(newTake);
            
            m_isInUse = true;
            m_isRecording = true;

            if(OnStartRecording != null)
                OnStartRecording(m_recorderParams);

            StartCoroutine("RecordingTimer", m_recorderParams.recordingDuration);

            print ("Recording started!");
        }

		private System.Collections.Generic.IEnumerator<float> WaitForPermissionsThenRecord(int recordingDuration = -1, bool autoSaveOnComplete = false)
		{
			UnityEngine.AsyncOperation operation = Application.RequestUserAuthorization(UserAuthorization.Microphone);

			while (!operation.isDone)
			{
				yield return 0;
			}

			if(!Application.HasUserAuthorization(UserAuthorization.Microphone))
			{
				DisableRecording();
			}

			InternalStartRecording(recordingDuration, autoSaveOnComplete);
		}

		void InternalStartRecording(int recordingDuration = -1, bool autoSaveOnComplete = false)
		{
		}

		#endregion
        /// <summary>
        /// Gets the microphone input volume.
        /// </summary>
        /// <returns>If mic is in use returns float value from 0.0 to 1.0.
		/// If it's not in use returns 0.0.</returns>
		public float GetMicInputVolume()
		{
			if(m_isInUse && m_isRecording)
			{
				float levelMax = 0.0f;

					// make sure we don't read before recording has started
					int curPos = Microphone.GetPosition(m_recorderParams.micName) - (m_sampleWindow+1);
					if(curPos < 0)
						return 0.0f;

					m_audioSource.clip.GetData(waveData, curPos); // fill array with samples

				//get the max
				for(int index = 0; index < m_sampleWindow; index++)
				{
					float wavePeak = Math.Abs(waveData[index]);
					if(levelMax < wavePeak) 
					{
						levelMax = wavePeak;
					}
				}

				return levelMax;
			}
			else
				return 0.0f;
		}

		/// <summary>
		/// Stops the recording.
		/// If auto save is set to true saves all takes to a file.
		/// </summary>
		public void StopRecording()
        {
            StopCoroutine("RecordingTimer"); // Just in case

            m_isInUse = false;
            m_isRecording = false;

            Microphone.End(m_recorderParams.micName);

            if(m_autoSaveOnComplete)
                SaveTake(-1);

            if(OnStopRecording != null)
                OnStopRecording();

			m_audioSource.mute = false;
        }

		/// <summary>
		/// Saves the take.
		/// </summary>
		/// <returns><c>true</c>, if take was saved, <c>false</c> otherwise.</returns>
		/// <param name="takeNum">Take index.</param>
		public bool SaveTake(int takeNum)
        {
            bool success = false;
            
            if(m_sessionParams == null) 
            {
                return success;
            }
            int lastTakeIndex = 0;
            if(m_sessionParams.takes != null && m_sessionParams.takes.Length > 0)
            {
                lastTakeIndex = m_sessionParams.takes.Length-1;
            }
            // something went wrong
            if(takeNum > lastTakeIndex) 
            {
                takeNum = lastTakeIndex;
            }

            if(takeNum == 0) 
            {
                if(lastTakeIndex >= m_sessionParams.lastTakeIndex)
                {
                    takeNum = lastTakeIndex - m_sessionParams.lastTakeIndex;
                }
            }
            // if takeNum is a negativee we are saving the previous take
            // NOTE: if you recorded a new take and was saved sucessfully
            //       you can call this function with -1 as the parameter and
            //       it will save the last recorded take, wich is being the
            //       previous take in this case
            else if(takeNum < 0) 
            {
                if(m_lastTakeNum < lastTakeIndex) 
                {
                    takeNum = m_lastTakeNum;
                } 
                else 
                {
                    takeNum = lastTakeIndex;
                }
            } 
            else 
            {
                takeNum = lastTakeIndex - takeNum;
            }

            RecorderTake take = m_sessionParams.takes[takeNum];
            if(take != null)
            {
                success = take.Save(m_sessionParams.saveLocation);
            }

            return success;
        }
        #region File Handling / Reading and Writing
        /// <summary>
        /// Loads take from a file.
        /// </summary>
        /// <returns>Returns the wave data of the take, or null if there is no session.</returns>
        /// <param name="takeNum">Take index in the takes array.</param>
        public byte[] LoadByteDataFromFile(int takeNum)
        {
            if(m_sessionParams == null)
            {
                return null;
            }
            int lastTakeIndex = 0;
            if(m_sessionParams.takes != null && m_sessionParams.takes.Length > 0)
            {
                lastTakeIndex = m_sessionParams.takes.Length-1;
            }
            // something went wrong
            if(takeNum > lastTakeIndex) 
            {
                takeNum = lastTakeIndex;
            }

            if(takeNum == 0) 
            {
                if(lastTakeIndex >= m_sessionParams.lastTakeIndex)
                {
                    takeNum = lastTakeIndex - m_sessionParams.lastTakeIndex;
                }
            }
            // if takeNum is a negativee we are loading the previous take
            else if(takeNum < 0) 
            {
                if(m_lastTakeNum < lastTakeIndex) 
                {
                    takeNum = m_lastTakeNum;
                } 
                else 
                {
                    takeNum = lastTakeIndex;
                }
            } 
            else 
            {
                takeNum = lastTakeIndex - takeNum;
            }

            RecorderTake take = m_sessionParams.takes[takeNum];

            return take.Load(m_sessionParams.saveLocation);
        }
        #endregion

        /// <summary>
        /// Clears the takes.
        /// </summary>
        public void ClearTakes()
        {
            if(m_sessionParams != null && m_sessionParams.takes != null)
            {
                for(int idx = 0; idx < m_sessionParams.takes.Length; idx++) 
                {
                    if(m_sessionParams.takes[idx] != null && m_sessionParams.takes[idx].audioClip != null) 
                    {
                        Destroy(m_sessionParams.takes[idx].audioClip);
                    }
                }

                m_sessionParams.takes = new RecorderTake[m_sessionParams.maxNumOfTakes];
            }
        }

        /// <summary>
        /// Saves the parameters.
        /// </summary>
        /// <param name="fileName">File name.</param>
		/// <param name="pathToFolder">Path to folder.</param>
        /// <param name="folderType">Folder type where to save.</param>
		public void SaveParams(string fileName, string pathToFolder = null , DocumentFolderType folderType = DocumentFolderType.PERSISTENT_DATA )
        {
            string data = JsonConvert.SerializeObject(m_recorderParams);
			string file = fileName+".json";
			if(pathToFolder!=null)
			{
				file = Path.Combine(pathToFolder, file);
			}

			FileSystem.instance.SaveFile(folderType, file, data);
        }

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        /// <param name="fileName">File name.</param>
		/// <param name="pathToFolder">Path to folder.</param>
		/// <param name="folderType">Folder type where to read from.</param>
		public void LoadParams(string fileName, string pathToFolder = null , DocumentFolderType folderType = DocumentFolderType.PERSISTENT_DATA )
        {
			string file = fileName+".json";
			if(pathToFolder!=null)
			{
				file = Path.Combine(pathToFolder, file);
			}
			file = Path.Combine(FileSystem.instance.GetPath(folderType), file);

            if(File.Exists(file))
            {
                string strData = File.ReadAllText(file);
                m_recorderParams = JsonConvert.DeserializeObject<RecorderParams>(strData);
            }
        }

		public void LoadParams(RecorderParams recParams)
		{
			m_recorderParams = recParams;
		}

        /// <summary>
        /// Plays the take.
        /// </summary>
        /// <param name="TakeNum">Take index in the takes array.</param>
        public void PlayTake(int TakeNum)
        {
        }

        public void PlayTake(RecorderTake take)
        {
            // Happens after system is disabled
            if(take.audioClip == null)
            {
                if(OnStopPlayback != null)
                    OnStopPlayback();
                return;
            }
            
			m_audioSource.mute = false;
            m_audioSource.clip = take.audioClip;
            m_audioSource.Play();
            
            m_isPlaying = true;
            Timing.RunCoroutine(ListenForAudioEnd(), "playback");
        }

        public void PlayTake(RecorderTake take, int second)
        {
            // happens after clear
            if(take.audioClip == null)
            {
                if(OnStopPlayback != null)
                    OnStopPlayback();
                return;
            }

			m_audioSource.mute = false;
            m_audioSource.clip = take.audioClip;
            m_audioSource.Play();

            m_isPlaying = true;
            Timing.RunCoroutine(ListenForAudioEnd(second), "playback");
        }

        IEnumerator<float> ListenForAudioEnd(int second)
        {
            yield return Timing.WaitForSeconds(second);

            m_isPlaying = false;
            if(OnStopPlayback != null)
            {
                OnStopPlayback();
            }
        }

        public void StopPlayback()
        {
            if(m_isPlaying)
            {
                Timing.KillCoroutines("playback");
                m_audioSource.Stop();
                m_isPlaying = false;

                if(OnStopPlayback != null)
                {
                    OnStopPlayback();
                }
            }
        }

        IEnumerator<float> ListenForAudioEnd()
        {
            yield return Timing.WaitForSeconds(m_audioSource.clip.length);
            
            m_isPlaying = false;
            if(OnStopPlayback != null)
            {
                OnStopPlayback();
            }
        }

        public RecorderTake GetTake(int takeNum)
        {
            RecorderTake take = m_sessionParams.takes[takeNum];

            if(take == null)
                UnityEngine.Debug.LogError("No take found. Returning null.");

            return take;
        }

		float[] waveData = new float[m_sampleWindow];

		const int m_sampleWindow = 256;
    }
}
