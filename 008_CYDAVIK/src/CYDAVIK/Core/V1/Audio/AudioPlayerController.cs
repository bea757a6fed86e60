/*
 * Plays audio in Unity by three routes: a queue of Sound objects keyed by id, whose play and
 * completion callbacks each fire once when their event is executed; one AudioSource that plays
 * clips from an editor map on the next fixed update; and pools of extra sources, where the
 * dependant pool is stopped on every scene load and navigation request. It also keeps named
 * WebSound entries that are loaded when added and can be played by key. A single instance, set in
 * Awake and kept across scenes, forwards add, play, pause and stop requests as input commands to
 * the MonoMVC facade, whose model it installs in Awake and replaces in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Core.V1.Audio
{
	/// <summary>
	/// The required AudioSource is the one FixedUpdate fetches and the editor-map methods play,
	/// pause and stop.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioPlayerController : SceneController
	{
		/// <param name="uniqueId">A unique id of the sound whose caption is being highlighted</param>
		public delegate void AudioCompleteDelegate( string uniqueId );

		/// <summary>
		/// Assigned in Awake; with more than one controller, the last one to wake is the one others
		/// reach.
		/// </summary>
		public static AudioPlayerController instance { get; private set; }

		/// <summary>
		/// Null until the first FixedUpdate fetches it, so PauseFromEditorSoundMap and
		/// StopFromEditorSoundMap do nothing before then.
		/// </summary>
		private AudioSource audioSource;
		/// <summary>
		/// Sound waiting to be started on the next FixedUpdate; set by PlayFromEditorSoundMap and
		/// cleared once started, so a second request before then replaces the first.
		/// </summary>
		private Sound soundToPlay;

		/// <summary>
		///	uniqueId, sound
		/// </summary>
		private Dictionary<string, Sound> m_audioQueue = new Dictionary<string, Sound>();

		/// <summary>
		/// 	uniqueId, function to be executed on audio complete
		/// </summary>
		private Dictionary<string, AudioCompleteDelegate> m_audioCompleteQueue = new Dictionary<string, AudioCompleteDelegate>();

		/// <summary>
		/// Key to relative link for each web sound; AddSound checks it for duplicate keys, and
		/// AddWebSound fills it together with webSounds, so both hold the same keys.
		/// </summary>
		protected Dictionary<string, string> defaultButtonWebSoundMap = new Dictionary<string, string>();

		private Dictionary<string, WebSound> webSounds = new Dictionary<string, WebSound>();

		/// <summary>
		/// Keyed by Sound.url; the first sound added for a url is kept and later ones are ignored.
		/// </summary>
		private Dictionary<string, Sound> m_editorSoundMap = new Dictionary<string, Sound>();

		/// <summary>
		/// Sources are pooled per clip: PlayIndependantSound appends a new one whenever no idle
		/// source already holds the requested clip.
		/// </summary>
		[SerializeField]
		private List<AudioSource> independantSources = new List<AudioSource>();

		/// <summary>
		/// Same pooling as the independant list, but every source here is stopped on scene load and
		/// on a navigation request.
		/// </summary>
		[SerializeField]
		private List<AudioSource> dependantSources = new List<AudioSource>();

		public void PlayOrLoadAndPlay(string audioPath)
		{
			// Each call creates a new random id, so repeated calls for the same path queue
			// separate entries; with no play callback, ExecuteSoundEvent only removes them.
			var sound = new Sound(null, audioPath, "CONTENT", true, false);
			AddAudio(sound);
		}

		/// <summary>
		/// Registered with the Transmitter in Awake; only dependant sources are stopped, while
		/// independant ones and the main source keep playing.
		/// </summary>
		public void HandleSC(NavigationEventRequestedSC command)
		{
			StopAllDependantSources();
		}

		public void AddToEditorSoundMap(Sound sound)
		{
			if (m_editorSoundMap.ContainsKey(sound.url))
				return;

			m_editorSoundMap.Add(sound.url, sound);
		}

		public void PlayFromEditorSoundMap(string url)
		{
			if (!m_editorSoundMap.ContainsKey(url))
				return;
			// Only records the sound, and FixedUpdate starts it on its next step; an unknown url
			// returns above and leaves any pending sound as it was.
			soundToPlay = m_editorSoundMap[url];
		}

		private void FixedUpdate()
		{
			// Fetched lazily here; RequireComponent guarantees the component exists.
			if (audioSource == null)
				audioSource = GetComponent<AudioSource>();
			
			if (soundToPlay != null)
			{
				audioSource.clip = soundToPlay.clip;
				audioSource.loop = soundToPlay.looping;
				audioSource.Play();
				// Cleared so the clip starts once instead of restarting on every fixed step.
				soundToPlay = null;
			}
		}

		public void PauseFromEditorSoundMap(string url)
		{
			if (!m_editorSoundMap.ContainsKey(url))
				return;
			
			// The url only has to be present in the map; the shared source is paused with
			// whichever clip FixedUpdate last gave it.
			if (audioSource != null)
			{
				audioSource.Pause();
			}
		}

		public void StopFromEditorSoundMap(string m_uniqueId)
		{
			// Does nothing before FixedUpdate has fetched the shared source.
			if (audioSource != null)
			{
				audioSource.Stop();
			}
		}

		private void Awake()
		{
			instance = this;
			
			SceneManager.sceneLoaded += OnLevelLoaded;

			// The facade must exist before CurrentModel is set on it; Start later replaces this
			// model.
			MonoFacade.Create();
			MonoFacade.instance.CurrentModel = AudioPlayerModel.Test_Create();

			// Kept across scene loads, so the queues, pools and the Transmitter listener outlive
			// the scene that created them.
			DontDestroyOnLoad(this);

			SceneManager.sceneLoaded += OnLevelLoaded;

			Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
		}

		private void OnDestroy()
		{
			// Mirrors the AddListener in Awake so the Transmitter no longer calls HandleSC on a
			// destroyed controller.
			Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
		}

		private void Start()
		{
			// Start runs after Awake, so this plain Model replaces the AudioPlayerModel installed
			// there before the new-document command is evaluated.
			MonoFacade.instance.CurrentModel = new Model();
			MonoFacade.instance.EvaluateInputCommand(new CreateNewDocumentIC());
		}

		private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
		{
			StopAllDependantSources();
		}

		private void StopAllDependantSources()
		{
			foreach (var source in dependantSources)
			{
				source.Stop();
			}
		}

		public void RemoveFromQueue(string uniqueId)
		{
			if (m_audioQueue.ContainsKey(uniqueId))
			{
				m_audioQueue.Remove(uniqueId);
			}
		}

		public void ExecuteSoundEvent(string uniqueId)
		{
			// The callback fires at most once per id, because the entry is removed after it runs;
			// later calls for the same id do nothing.
			if (m_audioQueue.ContainsKey(uniqueId))
			{
				if (m_audioQueue[uniqueId].m_playSound != null) //Need null check for when the audio was not loaded yet, the timestamp was loaded and the function triggered. The function is null because it does nothing on the monoScene when already loaded 
				{
					m_audioQueue[uniqueId].m_playSound(uniqueId);
				}

				m_audioQueue.Remove(uniqueId);
			}
		}

		public void ExecuteSoundCompleteEvent(string uniqueId)
		{
			if (m_audioCompleteQueue.ContainsKey(uniqueId))
			{
				// Invoked without a null check, so AddAudioComplete must be given a non-null
				// delegate. The entry is removed only after the call, so a callback that
				// re-registers the same id is refused by the duplicate check and then dropped.
				m_audioCompleteQueue[uniqueId](uniqueId);
				m_audioCompleteQueue.Remove(uniqueId);
			}
		}

		public void AddAudio(Sound sound)
		{
			// A Sound whose id is already queued is not stored again, but the input command is
			// still evaluated for it.
			if (!m_audioQueue.ContainsKey(sound.uniqueId))
			{
				m_audioQueue.Add(sound.uniqueId, sound);
			}
			
			MonoFacade.instance.EvaluateInputCommand(new AddAudioIC(sound));
		}

		public void AddAudioComplete(string uniqueId, AudioCompleteDelegate audioComplete)
		{
			// The first delegate for an id wins; later ones are dropped until
			// ExecuteSoundCompleteEvent consumes the entry.
			if (!m_audioCompleteQueue.ContainsKey(uniqueId))
			{
				m_audioCompleteQueue.Add(uniqueId, audioComplete);
			}
		}

		public void PlayAudio(string uniqueId)
		{
			MonoFacade.instance.EvaluateInputCommand(new PlayAudioIC(uniqueId));
		}

		public void PauseAudio(string uniqueId)
		{
			MonoFacade.instance.EvaluateInputCommand(new PauseAudioIC(uniqueId));
		}

		public void StopAudio(string uniqueId)
		{
			MonoFacade.instance.EvaluateInputCommand(new StopAudioIC(uniqueId));
		}
        
		public void PlayIndependantSound(AudioClip clip, Action OnPlayFinished = null)
		{
			// A clip already playing on any pooled source is not restarted, and in that case
			// OnPlayFinished is never registered.
			for (int i = 0; i < independantSources.Count; i++)
			{
				if (independantSources[i].isPlaying && independantSources[i].clip == clip)
				{
					return;
				}
			}

			AudioSource source = null;
			// Only an idle source already holding this clip is reused. Example: playing A, then B,
			// then A again after it ends uses two sources, and the second A reuses the first.
			for (int i = 0; i < independantSources.Count; i++)
			{
				if (!independantSources[i].isPlaying && independantSources[i].clip == clip)
				{
					source = independantSources[i];
					break;
				}
			}

			if (source == null)
			{
				// The new component stays in the pool for later reuse with this clip.
				source = gameObject.AddComponent<AudioSource>();
				independantSources.Add(source);
			}

			source.clip = clip;
			source.Play();

			if (OnPlayFinished != null)
			{
				// The wait runs as a coroutine on this component, so it ends if this object is
				// deactivated or destroyed.
				StartCoroutine(WaitForFinish(source, OnPlayFinished));
			}
		}

		private IEnumerator WaitForFinish(AudioSource source, Action OnPlayFinished)
		{
			// Polls once per frame; isPlaying also turns false on pause or stop, so the callback
			// fires then too, including when StopAllDependantSources stops a dependant source.
			while (source.isPlaying)
			{
				yield return null;
			}

			OnPlayFinished();
		}

		public void PlayDependantSound(AudioClip clip, Action OnPlayFinished = null)
		{
			// Same steps as PlayIndependantSound, applied to the dependant pool.
			for (int i = 0; i < dependantSources.Count; i++)
			{
				if (dependantSources[i].isPlaying && dependantSources[i].clip == clip)
				{
					return;
				}
			}

			AudioSource source = null;
			for (int i = 0; i < dependantSources.Count; i++)
			{
				if (!dependantSources[i].isPlaying && dependantSources[i].clip == clip)
				{
					source = dependantSources[i];
					break;
				}
			}

			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
				dependantSources.Add(source);
			}

			source.clip = clip;
			source.Play();

			if (OnPlayFinished != null)
			{
				StartCoroutine(WaitForFinish(source, OnPlayFinished));
			}
		}

		/// <summary>
		/// Use to request a audio file
		/// </summary>
		/// <param name="key">Unique ID</param>
		/// <param name="relativeLink">Requires a relative audio link only</param>
		/// <param name="playOnLoad">Plays right after being added if it's set to true</param>
		/// <param name="isIndependant">If a clip is set to be independant, A clip is allowed to play without being affected dependant sounds</param>
		public void AddSound( string key, string relativeLink, bool loadOnAwake = true, bool playOnLoad = false, bool isIndependant = false,
							System.Action<WebSound> OnPlayStarted = null,
							System.Action<WebSound> OnLoaded = null,
							System.Action<WebSound> OnLoadFailed = null,
							System.Action OnPlayFinished = null )
		{
			// The duplicate check covers webSounds as well, since AddWebSound adds each key to
			// both maps.
			if (defaultButtonWebSoundMap.ContainsKey(key))
			{
				Debug.LogError("Trying to add duplicate key: " + key);
				return;
			}

			AddWebSound(relativeLink, key, loadOnAwake, playOnLoad, isIndependant, OnPlayStarted, OnLoaded, OnLoadFailed, OnPlayFinished);

			if (playOnLoad)
			{
				// Runs right after loading was started; if CanPlaySound returns false, this call
				// does nothing.
				PlayWebMapSound(key);
			}
		}

		public void PlayWebMapSound(string key)
		{
			// Unknown keys and sounds that report they cannot play are skipped silently.
			if (webSounds.ContainsKey(key))
			{
				if (webSounds[key].CanPlaySound())
				{
					webSounds[key].PlaySound();
				}
			}
		}

		private void AddWebSound( string relativeAudioLink, string key, bool loadOnAwake = true, bool playOnLoad = true, bool isIndependant = false, System.Action<WebSound> OnPlayStarted = null,
														   System.Action<WebSound> OnLoaded = null,
														   System.Action<WebSound> OnLoadFailed = null,
														   System.Action OnPlayFinished = null )
		{
			// Added before the WebSound is built, so if building or loading throws, the key stays
			// here without a webSounds entry and AddSound refuses it from then on.
			defaultButtonWebSoundMap.Add( key, relativeAudioLink );

			var ws = new WebSound();
			ws.SetInfo(relativeAudioLink, loadOnAwake, playOnLoad, isIndependant, OnPlayStarted, OnLoaded, OnLoadFailed, OnPlayFinished);
			ws.LoadSound();
			webSounds.Add( key, ws );
		}
	}
}
