/*
 * Manual test scene for the audio player. Awake instantiates the controller prefab, then binds
 * each inspector button to a call on UnityAudioPlayerController.instance: preloading, playing by
 * config, path or id, streaming, playlists, stopping, pausing and seeking. One shared m_config,
 * which starts with the id "moi", ties several buttons together. Preload and Play report through
 * LoadAndPlay, which stores the returned id in that config, and Stop and Pause then act on it.
 * Every callback only prints, so results are read from the console. Two public slider handlers
 * change one group's volume through Sound2dChannelController and echo the value to a label.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;

namespace CYDAVIK.UnityAudio.V1.Tests
{
	public class TestUnityAudio : MonoBehaviour 
	{
		/// <summary>
		/// Clip location used by most buttons; the tooltip lists the accepted path forms.
		/// </summary>
		[SerializeField]
		[Tooltip("Resources folder, http://, file://.")]
		private string m_pathToAudio;

		/// <summary>
		/// Path used only by the stream button, which also sets m_isStreamed.
		/// </summary>
		[SerializeField]
		private string m_pathToAudioStreamed;

		/// <summary>
		/// Configs handed as one list to PlayPlaylist.
		/// </summary>
		[SerializeField]
		private List <SoundConfigParamObject>m_playlist;

		/// <summary>
		/// Label that shows the last value from the decibel slider.
		/// </summary>
		[SerializeField]
		private Text m_sliderDecibels;

		/// <summary>
		/// Label that shows the last value from the other slider.
		/// </summary>
		[SerializeField]
		private Text m_sliderZeroOne;

		[SerializeField]
		private Button m_testFinishedPlayingCallback;

		[SerializeField]
		private Button m_testWasLoadedCallback;

		[SerializeField]
		private Button m_testClearMemory;

		[SerializeField]
		private Button m_stopButton;

		[SerializeField]
		private Button m_pauseButton;

		[SerializeField]
		private Button m_testLoadAndPlay;

		[SerializeField]
		private Button m_testStream;

		[SerializeField]
		private Button m_testPlaylist;

		[SerializeField]
		private Button m_testPlayIdMethod;

		[SerializeField]
		private Button m_testPlayIdAndClipMethod;

		[SerializeField]
		private Button m_testPlaySoundToDestroy;

		[SerializeField]
		private Button m_testKeepAliveForever;

		[SerializeField]
		private Button m_testKeepAliveUntilPlayed;

		[SerializeField]
		private Button m_reloadSceneButton;

		[SerializeField]
		private Button m_playMusicButton;

		[SerializeField]
		private Button m_setMusicPositionButton;

		[SerializeField]
		private Button m_playStreamedMoiTwoSFX;

		[SerializeField]
		private Button m_playStreamedMoiTwoMusic;

		/// <summary>
		/// Awake instantiates a copy of this prefab; the handlers never use this field, only
		/// UnityAudioPlayerController.instance.
		/// </summary>
		[SerializeField]
		private UnityAudioPlayerController m_audioControllerPrefab;

		/// <summary>
		/// Group whose volume both slider handlers change; MASTER unless set in the inspector.
		/// </summary>
		[SerializeField]
		private AudioGroupType m_sliderAudioGroupType = AudioGroupType.MASTER;

		/// <summary>
		/// Config shared by preload, Play, Stop and Pause; LoadAndPlay replaces its unique id with
		/// the one the player reports.
		/// </summary>
		private SoundConfigParamObject m_config;

		public TestUnityAudio()
		{
		}

		private void Awake()
		{
			// Done before any button can be clicked, because every handler below calls
			// UnityAudioPlayerController.instance.
			UnityEngine.Object.Instantiate<UnityAudioPlayerController>(this.m_audioControllerPrefab);
			this.m_config = new SoundConfigParamObject
			{
				m_pathToClip = this.m_pathToAudio,
				m_isLooped = false,
				m_isPlayOnAwake = false,
				m_uniqueId = "moi",
				m_finishedPlayingCallback = new Sound2D.SoundFinishedPlaying(this.FinishedPlayingCallback)
			};
			this.m_testWasLoadedCallback.onClick.AddListener(
				() =>
				{
					// Only preloads. LoadAndPlay logs and stores the id, and playback itself comes
					// from the finished-playing-callback button, which calls Play.
					UnityAudioPlayerController.instance.PreloadSound(this.m_config, new Action<bool, string>(this.LoadAndPlay), 0);
				});
			
			this.m_testLoadAndPlay.onClick.AddListener(
				() =>
				{
					// New config with no unique id, so this playback is not tied to m_config or to
					// "moi".
					SoundConfigParamObject soundConfigParam = new SoundConfigParamObject
					{
						m_pathToClip = this.m_pathToAudio,
						m_isLooped = false,
						m_isPlayOnAwake = false,
						m_finishedPlayingCallback = new Sound2D.SoundFinishedPlaying(this.FinishedPlayingCallback)
					};
					// Both callbacks are null, so nothing reports the start or the load result.
					UnityAudioPlayerController.instance.PlaySound(soundConfigParam, null, null);
				});
			// This button runs Play, which plays m_config with LoadAndPlay as its load callback.
			this.m_testFinishedPlayingCallback.onClick.AddListener(new UnityAction(this.Play));
			this.m_testClearMemory.onClick.AddListener(new UnityAction(this.ClearMemory));
			this.m_stopButton.onClick.AddListener(new UnityAction(this.StopAudio));
			this.m_pauseButton.onClick.AddListener(new UnityAction(this.PauseAudio));
			this.m_testStream.onClick.AddListener(
				() =>
				{
					// The only config here that sets both m_isPlayOnAwake and m_isStreamed to
					// true.
					SoundConfigParamObject soundConfigParam = new SoundConfigParamObject
					{
						m_pathToClip = this.m_pathToAudioStreamed,
						m_isLooped = false,
						m_isPlayOnAwake = true,
						m_isStreamed = true,
						m_finishedPlayingCallback = new Sound2D.SoundFinishedPlaying(this.FinishedPlayingCallback)
					};
					UnityAudioPlayerController.instance.PlaySound(soundConfigParam, null, null);
				});

			this.m_testPlaylist.onClick.AddListener(
				() =>
				{
					// The callback gets one success flag for the whole list.
					UnityAudioPlayerController.instance.PlayPlaylist(this.m_playlist, (bool success) =>
					{
						if (success)
						{
							print("Success playing playlist");
						}
						else
						{
							Debug.LogError("Error playing playlist");
						}
					}, false);

				});

			this.m_testPlayIdAndClipMethod.onClick.AddListener(
				() =>
				{
					// Overload that takes a path instead of a config; the printed id is the one
					// the player passes back.
					UnityAudioPlayerController.instance.PlaySound(this.m_pathToAudio, null, new Sound2D.SoundStartedPlaying(this.StartedPlayingCallback), delegate(bool success, string id)
					{
						print(string.Concat(new string[]
						{
							success.ToString(),
							" loading ",
							this.m_pathToAudio,
							" id: ",
							id
						}));
					});
				});

			this.m_testPlayIdMethod.onClick.AddListener(
				() =>
				{
					// Looks the sound up by the literal id "moi", the id m_config starts with.
					UnityAudioPlayerController.instance.PlaySoundById("moi", null, null, false);
				});

			this.m_testPlaySoundToDestroy.onClick.AddListener(
				() =>
				{
					// Sets only the path and m_destroyAfterPlaying; every other config field keeps
					// its default.
					UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject
					{
						m_pathToClip = this.m_pathToAudio,
						m_destroyAfterPlaying = true
					}, new Sound2D.SoundStartedPlaying(this.StartedPlayingCallback), delegate(bool success, string id)
					{
						print(string.Concat(new string[]
						{
							success.ToString(),
							" loading ",
							this.m_pathToAudio,
							" id: ",
							id,
							" that will be destroyed after playing."
						}));
					});
				});
			this.m_testKeepAliveForever.onClick.AddListener(
				() =>
				{
					// Keep-alive sound under its own id, "moiAlive", so it stays apart from "moi".
					UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject
					{
						m_pathToClip = this.m_pathToAudio,
						m_isKeepAlive = true,
						m_uniqueId = "moiAlive"
					}, new Sound2D.SoundStartedPlaying(this.StartedPlayingCallback), delegate(bool success, string id)
					{
						print(string.Concat(new string[]
						{
							success.ToString(),
							" loading ",
							this.m_pathToAudio,
							" id: ",
							id,
							" that will be destroyed after playing."
						}));
					});
				});
			this.m_testKeepAliveUntilPlayed.onClick.AddListener(
				() =>
				{
					// Combines keep-alive with destroy-after-playing under a third id,
					// "moiQuasiAlive".
					UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject
					{
						m_pathToClip = this.m_pathToAudio,
						m_isKeepAlive = true,
						m_destroyAfterPlaying = true,
						m_uniqueId = "moiQuasiAlive"
					}, new Sound2D.SoundStartedPlaying(this.StartedPlayingCallback), delegate(bool success, string id)
					{
						print(string.Concat(new string[]
						{
							success.ToString(),
							" loading ",
							this.m_pathToAudio,
							" id: ",
							id,
							" that will be destroyed after playing."
						}));
					});
				});
			this.m_reloadSceneButton.onClick.AddListener(delegate
			{
				// Reloads the active scene by build index, which runs Awake again and instantiates
				// the prefab again.
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			});

			this.m_playMusicButton.onClick.AddListener(delegate
			{
				// Registers the id "bluesmusic", the id the seek button looks for.
				UnityAudioPlayerController.instance.PlaySound(
						new SoundConfigParamObject
						{
							m_pathToClip = "http://www.freesfx.co.uk/rx2/mp3s/5/17174_1461770615.mp3",
							m_uniqueId = "bluesmusic"
						},
						new Sound2D.SoundStartedPlaying(this.StartedPlayingCallback),
						delegate(bool success, string id)
						{
							print(string.Concat(new string[]
							{
								success.ToString(),
								" loading music id: ",
								id,
							}));
						});
			});

			this.m_setMusicPositionButton.onClick.AddListener(delegate
			{
				// Seeks the "bluesmusic" sound to 40 seconds; that id comes only from the
				// play-music button.
				UnityAudioPlayerExtensions.SetTimeAsSeconds(UnityAudioPlayerController.instance, "bluesmusic", 40f, false);
			});

			this.m_playStreamedMoiTwoMusic.onClick.AddListener(delegate
			{
				// Streamed into BACKGROUND_AUDIO; the SFX button below leaves m_groupType at its
				// default.
				UnityAudioPlayerController.instance.PlaySound(
					new SoundConfigParamObject
					{
						m_isStreamed = true,
						m_uniqueId = "moiTwoMusic",
						m_pathToClip = "http://www.learnsite.example/artwork/snd/games/toddlertime/music/fivelittlemonkeys_dialogue_clip.mp3",
						m_groupType = AudioGroupType.BACKGROUND_AUDIO,
						m_finishedPlayingCallback = new Sound2D.SoundFinishedPlaying(delegate (string soundUniqueID)
													{
														print(soundUniqueID + " finished playing");
													})
					},
					new Sound2D.SoundStartedPlaying(delegate (string soundUniqueID)
					{
						print(soundUniqueID + " started playing");
					}),
					null
				);
			});

			this.m_playStreamedMoiTwoSFX.onClick.AddListener(delegate
			{
				UnityAudioPlayerController.instance.PlaySound(
					new SoundConfigParamObject
					{
						m_isStreamed = true,
						m_uniqueId = "moiTwoSFX",
						m_pathToClip = "http://test-content.learnsite.example/UnityAssets/toddler_time/ToddlerActivitiesSongs.mp3",						
						m_finishedPlayingCallback = new Sound2D.SoundFinishedPlaying(delegate (string soundUniqueID)
						{
							print(soundUniqueID + " finished playing");
						})
					},
					new Sound2D.SoundStartedPlaying(delegate (string soundUniqueID)
					{
						print(soundUniqueID + " started playing");
					}),
					null
				);
			});
		}

		/// <summary>
		/// Load callback for preload and Play; storing the id here points later Stop and Pause
		/// calls at the sound that was loaded.
		/// </summary>
		private void LoadAndPlay(bool success, string uniqueId)
		{
			print("Loaded sound " + this.m_pathToAudio + " success: " + success);
			this.m_config.m_uniqueId = uniqueId;
		}

		private void Play()
		{
			UnityAudioPlayerController.instance.PlaySound(this.m_config, new Sound2D.SoundStartedPlaying(this.StartedPlayingCallback), new Action<bool, string>(this.LoadAndPlay));
		}

		private void ClearMemory()
		{
			// Goes through the Synapse Transmitter as a ReleaseMemorySC, not through the player,
			// with all three flags set to true.
			CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send<ReleaseMemorySC>(new ReleaseMemorySC(true, true, true));
		}

		private void StopAudio()
		{
			// Acts on m_config, so it targets whatever id LoadAndPlay stored last.
			UnityAudioPlayerController.instance.StopSound(this.m_config, false);
		}

		private void PauseAudio()
		{
			UnityAudioPlayerController.instance.PauseSound(this.m_config);
		}

		private void FinishedPlayingCallback(string soundUniqueID)
		{
			MonoBehaviour.print("Sound finished playingm, soundUniqueID = " + soundUniqueID);
		}

		private void StartedPlayingCallback(string soundUniqueID)
		{
			MonoBehaviour.print("Sound started playingsoundUniqueID = " + soundUniqueID);
		}

		/// <summary>
		/// Meant for a UI slider event: passes the value as decibels for the chosen group and shows
		/// it on m_sliderDecibels.
		/// </summary>
		public void OnSliderValueChangedDecibels(float value)
		{
			Sound2dChannelController.instance.ChangeAudioGroupVolumeDb(this.m_sliderAudioGroupType, value);
			this.m_sliderDecibels.text = value.ToString();
		}

		/// <summary>
		/// Counterpart that passes the raw slider value to ChangeAudioGroupVolume and shows it on
		/// m_sliderZeroOne.
		/// </summary>
		public void OnSliderValueChanged(float value)
		{
			Sound2dChannelController.instance.ChangeAudioGroupVolume(this.m_sliderAudioGroupType, value);
			this.m_sliderZeroOne.text = value.ToString();
		}
	}
}
