/*
 * Analytics payloads are queued in numbered JSON files under the persistent data path and sent in
 * batches once configuration, resource enumeration and network are ready. Report hands each
 * payload to the nested cache, which writes it to disk at once, and starts a send when forced or
 * when the backlog is large enough. Sending runs as a coroutine that waits for readiness and then
 * calls the virtual SendEvents, whose base version only clears IsSendingEvents. The success and
 * failure callbacks clear the busy flags and start another send while backlog remains. The cache
 * keeps a read file index, saved in PlayerPrefs, and a write file index, so queued events survive
 * restarts.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace CYDAVIK.Analytics.V1
{
	/// <summary>
	/// T is the singleton type, P the payload type held in the cache, and WSR the response type
	/// passed to OnEventsSent.
	/// </summary>
	public class BaseAnalyticsReporter<T, P, WSR> : MonoBehaviourSingleton<T> where T : MonoBehaviour where P : class, new() where WSR : WebServicesResponse
	{
		protected bool m_resourceEnumerateLoaded;
		/// <summary>
		/// True while a send is in flight. The success and failure callbacks clear it, and the wait
		/// in LoadAppDataAndSendReports holds back new sends while it is set.
		/// </summary>
		protected bool m_isReporting;
		/// <summary>
		/// Guards LoadAppDataAndSendReports so that only one run gets past its first check at a
		/// time.
		/// </summary>
		private bool isCoroutineRunning;
		[SerializeField]
		protected string m_eventLog = "log_event";
		protected BaseAnalyticsReporter<T, P, WSR>.AnalyticsCache<P> m_analyticsQueue = new BaseAnalyticsReporter<T, P, WSR>.AnalyticsCache<P>();
		[SerializeField]
		protected string m_folderName = "LogEvent";
		/// <summary>
		/// {0} is the file index, so index 3 gives LogEvent_3.dat inside m_folderName.
		/// </summary>
		[SerializeField]
		protected string m_fileNameFormat = "LogEvent_{0}.dat";
		/// <summary>
		/// PlayerPrefs key that holds the read file index between sessions.
		/// </summary>
		[SerializeField]
		protected string m_startingFileIndexKey = "logeventstartingfileindexkey";
		protected List<P> m_events = new List<P>();
		public bool IsSendingEvents
		{
			get;
			private set;
		}
		protected override void Awake()
		{
			base.Awake();
		}
		public virtual void HandleSC(ResourceEnumerateSC command)
		{
			this.m_resourceEnumerateLoaded = true;
		}
		/// <summary>
		/// Events left on disk from an earlier session start a send as soon as the cache is loaded.
		/// </summary>
		protected virtual void Start()
		{
			Transmitter.instance.AddListener<ResourceEnumerateSC>(new Action<ResourceEnumerateSC>(this.HandleSC));
			this.m_analyticsQueue.Init(this.m_folderName, this.m_fileNameFormat, this.m_startingFileIndexKey);
			if (this.m_analyticsQueue.HasEvents)
			{
				base.StartCoroutine(this.CheckConnectivityAndSendReports());
			}
		}
		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(new Action<ResourceEnumerateSC>(this.HandleSC));
		}
		private void SendReports()
		{
			base.StartCoroutine(this.LoadAppDataAndSendReports());
		}
		/// <summary>
		/// The payload is written to disk before any send decision, so it is kept even if no send
		/// happens now.
		/// </summary>
		public void Report(P payload, bool forceSend = false)
		{
			this.m_analyticsQueue.AddPayload(payload);
			if (forceSend || this.m_analyticsQueue.ShouldSend)
			{
				this.SendReports();
			}
		}
		public void ForceSend()
		{
			this.SendReports();
		}
		protected IEnumerator CheckConnectivityAndSendReports()
		{
			base.StartCoroutine(this.LoadAppDataAndSendReports());
			yield break;
		}
		/// <summary>
		/// IsSendingEvents stays true after SendEvents is called, until SendEvents or a completion
		/// callback clears it.
		/// </summary>
		private IEnumerator LoadAppDataAndSendReports()
		{
			if (this.isCoroutineRunning)
			{
				yield break;
			}
			this.isCoroutineRunning = true;
			this.IsSendingEvents = true;
			// With no resource payload or no network the attempt ends at once and both flags are
			// reset, so a later Report or ForceSend can try again.
			if (WebServicesWrapper.instance.resourcePayload == null || !ConnectivityManager.Instance.IsNetworkConnected())
			{
				this.isCoroutineRunning = false;
				this.IsSendingEvents = false;
				yield break;
			}
			// Waits one frame before the readiness wait.
			yield return null;
			// Blocks until config and resource enumeration are loaded and no earlier send is still
			// reporting.
			yield return new WaitUntil(() => AppData.IsConfigLoaded && !this.m_isReporting && this.m_resourceEnumerateLoaded && WebServicesWrapper.instance.resourcePayload != null);
			this.SendEvents();
			this.isCoroutineRunning = false;
		}
		/// <summary>
		/// The base version sends nothing and only clears IsSendingEvents.
		/// </summary>
		protected virtual void SendEvents()
		{
			this.IsSendingEvents = false;
		}
		/// <summary>
		/// ShouldSend is checked again after each batch, so a backlog of several batches drains by
		/// chaining sends one after another.
		/// </summary>
		protected virtual void OnEventsSent(WSR response)
		{
			this.m_isReporting = false;
			this.IsSendingEvents = false;
			if (this.m_analyticsQueue.ShouldSend)
			{
				this.ForceSend();
			}
		}
		/// <summary>
		/// Failure takes the same path as success, so a retry starts at once if the backlog still
		/// calls for a send.
		/// </summary>
		protected void OnEventsFailure()
		{
			this.m_isReporting = false;
			this.IsSendingEvents = false;
			Debug.LogWarning("AnalyticsReporter: Failed to send analytics");
			if (this.m_analyticsQueue.ShouldSend)
			{
				this.ForceSend();
			}
		}
		/// <summary>
		/// The write queue mirrors the newest file and the read queue mirrors the oldest unsent
		/// file. When both indices are equal, the two can be the same queue object.
		/// </summary>
		protected class AnalyticsCache<T2> where T2 : class
		{
			public int m_ppReadIndex;
			private string m_readFileName;
			private Queue<T2> m_readPayloadList = new Queue<T2>();
			private string m_startingFileIndexKey;
			public int m_ppWriteIndex;
			private string m_writeFileName;
			private Queue<T2> m_writePayloadList = new Queue<T2>();
			private string m_fileNameFormat;
			private string m_folderName;
			/// <summary>
			/// True when older files wait to be read or the write queue holds any event.
			/// </summary>
			public bool HasEvents
			{
				get
				{
					return this.m_ppReadIndex != this.m_ppWriteIndex || this.m_writePayloadList.Count > 0;
				}
			}
			/// <summary>
			/// True when older files are pending or the write queue holds at least EVENT_QUEUE_SIZE
			/// events. With a size of 10, the tenth event in the current file triggers a send.
			/// </summary>
			public bool ShouldSend
			{
				get
				{
					return this.m_ppReadIndex != this.m_ppWriteIndex || !(this.m_writePayloadList.Count < BaseAnalyticsReporter<T, P, WSR>.EVENT_QUEUE_SIZE);
				}
			}
			/// <summary>
			/// Each call rewrites the whole current write file with the queue's JSON.
			/// </summary>
			public void AddPayload(T2 payload)
			{
				// At 100 events the write side rolls over to the next file index. For example, the
				// 101st event for file 0 starts LogEvent_1.dat.
				if (this.m_writePayloadList.Count >= 100)
				{
					// Clear is used only when the read queue is a separate object. When the
					// indices match, the two queues can share one object, so a fresh queue is made
					// instead to keep the read side's events.
					if (this.m_ppReadIndex != this.m_ppWriteIndex)
					{
						this.m_writePayloadList.Clear();
					}
					else
					{
						this.m_writePayloadList = new Queue<T2>();
					}
					this.m_ppWriteIndex++;
					this.m_writeFileName = this.GetAbsoluteFileName(this.m_ppWriteIndex);
				}
				this.m_writePayloadList.Enqueue(payload);
				this.WriteToFile(this.m_writePayloadList, this.m_writeFileName);
			}
			/// <summary>
			/// Fills eventList with up to EVENT_QUEUE_SIZE events from the read queue and saves
			/// what is left. For example, 25 queued events give a batch of 10 and the remaining 15
			/// are rewritten to the read file.
			/// </summary>
			public void GetNextBatchOfEvent(List<T2> eventList)
			{
				eventList.Clear();
				if (this.m_readPayloadList.Count == 0)
				{
					// An empty read queue that is separate from the write queue deletes every log
					// file and resets numbering; the caller gets an empty list.
					if (this.m_readPayloadList != this.m_writePayloadList)
					{
						this.CleanAllLogs();
					}
					return;
				}
				while (this.m_readPayloadList.Count > 0 && eventList.Count < BaseAnalyticsReporter<T, P, WSR>.EVENT_QUEUE_SIZE)
				{
					eventList.Add(this.m_readPayloadList.Dequeue());
				}
				if (this.m_readPayloadList.Count == 0)
				{
					this.MoveToNextFile();
				}
				else
				{
					this.WriteToFile(this.m_readPayloadList, this.m_readFileName);
				}
			}
			/// <summary>
			/// Must run before AddPayload or GetNextBatchOfEvent, since it sets the folder, file
			/// names and queues they use.
			/// </summary>
			public void Init(string folderName, string fileNameFormat, string startingFileIndexKey)
			{
				this.m_fileNameFormat = fileNameFormat;
				string persistentDataPath = Application.persistentDataPath;
				this.m_folderName = Path.Combine(persistentDataPath, folderName);
				if (!Directory.Exists(this.m_folderName))
				{
					Directory.CreateDirectory(this.m_folderName);
				}
				this.m_startingFileIndexKey = startingFileIndexKey;
				// Gives 0 when the key has never been saved.
				this.m_ppReadIndex = PlayerPrefs.GetInt(startingFileIndexKey, 0);
				this.m_readFileName = this.GetAbsoluteFileName(this.m_ppReadIndex);
				// If the saved read file is gone, the folder is wiped and both indices restart at
				// 0.
				if (!this.FileExists(this.m_ppReadIndex))
				{
					this.CleanAllLogs();
				}
				this.m_ppWriteIndex = this.m_ppReadIndex;
				int index = this.m_ppReadIndex;
				// Walks up from the read index while consecutive files exist. With files 3, 4 and
				// 5 and read index 3, the write index ends at 5; with no file above the read
				// index, it stays equal to the read index.
				do
				{
					this.m_ppWriteIndex = index++;
				}
				while (this.FileExists(index));
				this.m_writeFileName = this.GetAbsoluteFileName(this.m_ppWriteIndex);
				this.m_writePayloadList = this.LoadDataFromFile(this.m_writeFileName);
				// With a single file, reading and writing share one queue, so events added by
				// AddPayload appear in the next batch.
				if (this.m_ppWriteIndex == this.m_ppReadIndex)
				{
					this.m_readPayloadList = this.m_writePayloadList;
				}
				else
				{
					this.m_readPayloadList = this.LoadDataFromFile(this.m_readFileName);
				}
			}
			/// <summary>
			/// Deletes and recreates the folder, removing every file, then resets both indices and
			/// the saved key to 0.
			/// </summary>
			private void CleanAllLogs()
			{
				Directory.Delete(this.m_folderName, true);
				Directory.CreateDirectory(this.m_folderName);
				this.ResetFileNumber();
			}
			private void WriteToFile(Queue<T2> payloadList, string fileName)
			{
				try
				{
					if (string.IsNullOrEmpty(fileName))
					{
						Debug.LogError("Cannot write to file: fileName is null or empty.");
					}
					else if (payloadList == null)
					{
						Debug.LogError("Cannot write to file: the payloadList is null.");
					}
					else
					{
						string json = JsonConvert.SerializeObject(payloadList);
						File.WriteAllText(fileName, json);
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			/// <summary>
			/// Runs when the read queue has been drained.
			/// </summary>
			private void MoveToNextFile()
			{
				// Reading has caught up with the write file, so the queues are joined and
				// numbering goes back to 0.
				if (this.m_ppReadIndex == this.m_ppWriteIndex)
				{
					this.m_readPayloadList = this.m_writePayloadList;
					this.ResetFileNumber();
					return;
				}
				File.Delete(this.m_readFileName);
				this.m_ppReadIndex++;
				// Example: with read 2 and write 3, file 2 is deleted and read becomes 3. The
				// reset then deletes file 3, and the write queue is rewritten as file 0, so its
				// events are kept under the new name.
				if (this.m_ppReadIndex == this.m_ppWriteIndex)
				{
					this.m_readPayloadList = this.m_writePayloadList;
					this.ResetFileNumber();
					this.WriteToFile(this.m_writePayloadList, this.m_writeFileName);
					return;
				}
				// The new read index is saved so a restart resumes from this file.
				if (this.FileExists(this.m_ppReadIndex))
				{
					PlayerPrefs.SetInt(this.m_startingFileIndexKey, this.m_ppReadIndex);
					this.m_readFileName = this.GetAbsoluteFileName(this.m_ppReadIndex);
					this.m_readPayloadList = this.LoadDataFromFile(this.m_readFileName);
					return;
				}
				// A gap in the numbering ends in a full wipe, with the queues joined.
				this.m_readPayloadList = this.m_writePayloadList;
				this.CleanAllLogs();
			}
			/// <summary>
			/// Deletes the files behind both current names, points both names at index 0, and saves
			/// 0 under the key at once with PlayerPrefs.Save.
			/// </summary>
			private void ResetFileNumber()
			{
				if (!string.IsNullOrEmpty(this.m_readFileName))
				{
					File.Delete(this.m_readFileName);
				}
				if (!string.IsNullOrEmpty(this.m_writeFileName))
				{
					File.Delete(this.m_writeFileName);
				}
				this.m_ppReadIndex = 0;
				this.m_ppWriteIndex = 0;
				this.m_readFileName = this.GetAbsoluteFileName(0);
				this.m_writeFileName = this.m_readFileName;
				PlayerPrefs.SetInt(this.m_startingFileIndexKey, 0);
				PlayerPrefs.Save();
			}
			/// <summary>
			/// A missing or unreadable file, or one that deserializes to null, yields an empty
			/// queue rather than null; read errors are logged instead of thrown.
			/// </summary>
			private Queue<T2> LoadDataFromFile(string fileName)
			{
				Queue<T2> queue = null;
				try
				{
					if (File.Exists(fileName))
					{
						List<T2> list = JsonConvert.DeserializeObject<List<T2>>(File.ReadAllText(fileName));
						if (list != null)
						{
							queue = new Queue<T2>(list);
						}
					}
				}
				catch (Exception ex)
				{
					Debug.LogError(fileName);
					Debug.LogError(ex.Message);
				}
				return queue ?? new Queue<T2>();
			}
			private bool FileExists(int index)
			{
				string absoluteFileName = this.GetAbsoluteFileName(index);
				return File.Exists(absoluteFileName);
			}
			private string GetAbsoluteFileName(int index)
			{
				string fileName = string.Format(this.m_fileNameFormat, index);
				return Path.Combine(this.m_folderName, fileName);
			}
		}
		/// <summary>
		/// Protected settings that omit null members when passed to Json.NET; WriteToFile does not
		/// pass them.
		/// </summary>
		protected static JsonSerializerSettings jsonSSetting = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore
		};
		/// <summary>
		/// Size of one send batch, and the write-queue count at which ShouldSend turns true.
		/// </summary>
		protected static int EVENT_QUEUE_SIZE = 10;
	}
}
