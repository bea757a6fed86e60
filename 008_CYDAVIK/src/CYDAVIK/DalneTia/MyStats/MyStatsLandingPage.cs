using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using SourceType = CYDAVIK.Assets.V2.AssetSourceType;

/// <summary>
/// Implementation of a page which shows what the user has accomplished in the app.
/// </summary>
namespace CYDAVIK.DalneTia.MyStats
{
	/// <summary>
	/// Page that shows the stat counts and, once both the counts and the audio bucket have arrived,
	/// plays a spoken sentence per stat on tap.
	/// </summary>
	public class MyStatsLandingPage : BasePageWithParameters
	{
		/// <summary>
		/// Set only after PreloadAudios has built every playlist; taps are ignored until then so a
		/// partial sentence is never played.
		/// </summary>
		private bool m_audioSet = false;
		/// <summary>
		/// Set by the first SetAmount call, so PreloadAudios may proceed after one stat even if
		/// later ones are still unset in m_amountMap.
		/// </summary>
		private bool m_setAmount = false;
		// Maps of the game object and its amount
		private Dictionary<string, int> m_amountMap = new Dictionary<string, int>();
		// Amount text components, keyed by object name plus the amount suffix.
		private Dictionary<string, TextMeshProUGUI> m_amountTextMap = new Dictionary<string, TextMeshProUGUI>();
		// Storage for audios to be played.
		private Dictionary<string, List<SoundConfigParamObject>> m_configs = new Dictionary<string, List<SoundConfigParamObject>>();
		/// <summary>
		/// Clips of the playlist started last, kept so the next tap can stop and release them
		/// before starting a new one.
		/// </summary>
		private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();
		// Suffix of the names of the amount text objects.
		private readonly string AMOUNT = "Amount";

		/// <summary>
		/// The bucket containing the audio assets of the my stats page.
		/// </summary>
		private readonly string ASSETS = "my_stats_page_audio";

		/// <summary>
		/// Key for getting user usage statistics.
		/// </summary>
		private readonly string USER_USAGE_STATISTICS_KEY = "user_get_usage_statistics";

		/// <summary>
		/// Prefix of audio unique id.
		/// </summary>
		private readonly string AUDIO_PREFIX = "my_stats_";

		/// To map the object name to the start audio's file name on CALBEZO site
		private readonly Dictionary<string, string> START_AUDIO_MAP = new Dictionary<string, string>() {
			{ "BooksRead", "books_read" },
			{ "ArtCompletions", "art_completed" },
			{ "PuzzlesCompleted", "puzzles_completed"},
			{ "SongsPlayed", "songs_played" },
			{ "TotalActivities", "activities_completed" },
			{ "GamesPlayed", "games_played" },
			{ "WhiteStars", "stars_earned" },
			{ "TicketsEarnedToday", "tickets_earned" },
			{ "GoldStars", "stars_earned" }
		};

		/// To map the object name to the start audio's file name on INT site
		private readonly Dictionary<string, string> START_AUDIO_MAP_INT = new Dictionary<string, string>() {
			{ "BooksRead_INT", "books_read" },
			{ "ArtCompletions_INT", "art_completed" },
			{ "PuzzlesCompleted_INT", "puzzles_completed"},
			{ "SongsPlayed_INT", "songs_played" },
			{ "TotalActivities_INT", "activities_completed" },
			{ "GamesPlayed_INT", "games_played" },
			{ "WhiteStars_INT", "white_star" },
			{ "TicketsEarnedToday_INT", "tickets_earned" },
			{ "GoldStars_INT", "gold_star" }
		};

		/// To map the object name to the, on the end section, plural variation's file name on CALBEZO site.
		private readonly Dictionary<string, string> END_PLURAL_AUDIO_MAP = new Dictionary<string, string>() {
			{ "BooksRead", "books" },
			{ "ArtCompletions", "art_pages" },
			{ "PuzzlesCompleted", "puzzles" },
			{ "SongsPlayed", "songs" },
			{ "TotalActivities", "activities" },
			{ "GamesPlayed", "games" },
			{ "WhiteStars", "white_stars" },
			{ "TicketsEarnedToday", "tickets_today" },
			{ "GoldStars", "gold_stars"}
		};

		/// To map the object name to the, on the end section, singular variation's file name on CALBEZO site.
		private readonly Dictionary<string, string> END_SINGULAR_AUDIO_MAP = new Dictionary<string, string>() {
			{ "BooksRead", "book" },
			{ "ArtCompletions", "art_page" },
			{ "PuzzlesCompleted", "puzzle"},
			{ "SongsPlayed", "song" },
			{ "TotalActivities", "activity" },
			{ "GamesPlayed", "game" },
			{ "WhiteStars", "white_star" },
			{ "TicketsEarnedToday", "ticket_today" },
			{ "GoldStars", "gold_star"}
		};

		// Object names.
		private const string BOOKS = "BooksRead";
		private const string ART = "ArtCompletions";
		private const string PUZZLES = "PuzzlesCompleted";
		private const string SONGS = "SongsPlayed";
		private const string TOTAL = "TotalActivities";
		private const string GAMES = "GamesPlayed";
		private const string WHITE_STARS = "WhiteStars";
		private const string TICKETS = "TicketsEarnedToday";
		private const string GOLD_STARS = "GoldStars";
		private const string BOOKS_INT = "BooksRead_INT";
		private const string ART_INT = "ArtCompletions_INT";
		private const string PUZZLES_INT = "PuzzlesCompleted_INT";
		private const string SONGS_INT = "SongsPlayed_INT";
		private const string TOTAL_INT = "TotalActivities_INT";
		private const string GAMES_INT = "GamesPlayed_INT";
		private const string WHITE_STARS_INT = "WhiteStars_INT";
		private const string TICKETS_INT = "TicketsEarnedToday_INT";
		private const string GOLD_STARS_INT = "GoldStars_INT";

		/// <summary>
		/// Initialization.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			GetAssets();
		}

		/// <summary>
		/// Requesting the user usage statistics.
		/// </summary>
		private void GetAssets()
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<CYDAVIK.Models.V1.UserUsageStatisticsPayload>>(USER_USAGE_STATISTICS_KEY, headers, OnReceivedStatistics);
		}

		/// <summary>
		/// Getting audio assets for playing for INT Site
		/// </summary>
		protected void GetAudioAssets_INT()
		{

			// Bucket name is the base name plus the localization language, for example
			// my_stats_page_audio_ plus the language string; OnReceivedData_INT must build the
			// same key to read it.
			WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>((ASSETS + "_" + MarketAndLanguage.GetLocalizationLanguageString()), OnReceivedData_INT, OnGetAssetsFailed);
		}

		/// <summary>
		/// The callback when the webservice returns successfully.
		/// </summary>
		/// <param name="response">
		/// Contains the payload.
		/// </param>
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
		{
			var assets = response.m_payload.m_assets[ASSETS];
			StartCoroutine(PreloadAudios(assets));
			// Non-US markets also fetch a language-specific bucket; its clips are keyed with the
			// _INT object names and never mix with the English playlists.
			if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
			{
				GetAudioAssets_INT();
			}

		}
		/// <summary>
		/// The callback when the webservice returns successfully for INT Site
		/// </summary>
		/// <param name="response">
		/// Contains the payload.
		/// </param>
		protected void OnReceivedData_INT(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
		{
			// Throws if the bucket key is absent from the payload; the key must match the one
			// requested in GetAudioAssets_INT.
			var assets = response.m_payload.m_assets[(ASSETS + "_" + MarketAndLanguage.GetLocalizationLanguageString())];

			foreach (var PAIR in START_AUDIO_MAP_INT)
			{
				var objName = PAIR.Key;
				var configs = new List<SoundConfigParamObject>();
				var config = new SoundConfigParamObject();
				// Every value in START_AUDIO_MAP_INT must exist as a key in the bucket, otherwise
				// the indexer throws and later objects get no audio.
				config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[PAIR.Value];
				// Unique id joins prefix, object name and file name, for example
				// my_stats_GoldStars_INTgold_star, so shared file names stay distinct per object.
				config.m_uniqueId = AUDIO_PREFIX + PAIR.Key + PAIR.Value;
				config.m_isPlayOnAwake = false;
				config.m_groupType = AudioGroupType.CONTENT_AUDIO;
				configs.Add(config);
				if (m_configs.ContainsKey(objName))
				{
					// Appends, so calling this twice would repeat the clip in the playlist.
					m_configs[objName].InsertRange(m_configs[objName].Count, configs);
				}
				else
				{
					m_configs.Add(objName, configs);
				}
			}
		}

		/// <summary>
		/// Load assets for the start section.
		/// </summary>
		/// <param name="assets">
		/// Holds assets in bucket
		/// </param>
		private void LoadStartAudioAsset(Dictionary<string, string> assets)
		{
			// English sentences are assembled in call order: start clip, spoken number, then
			// singular or plural noun, each appended to the same list.
			foreach (var PAIR in START_AUDIO_MAP)
			{
				var objName = PAIR.Key;
				var configs = new List<SoundConfigParamObject>();

				var config = new SoundConfigParamObject();
				config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[PAIR.Value];
				config.m_uniqueId = AUDIO_PREFIX + PAIR.Key + PAIR.Value;
				config.m_isPlayOnAwake = false;
				config.m_groupType = AudioGroupType.CONTENT_AUDIO;
				configs.Add(config);
				if (m_configs.ContainsKey(objName))
				{
					m_configs[objName].InsertRange(m_configs[objName].Count, configs);
				}
				else
				{
					m_configs.Add(objName, configs);
				}
			}
		}

		/// <summary>
		/// Load assets for the amount section, the spoken number.
		/// </summary>
		/// <param name="assets">
		/// Holds the assets in bucket.
		/// </param>
		private void LoadAmountAudioAsset(Dictionary<string, string> assets)
		{
			// Iterates START_AUDIO_MAP only for its keys; objects with no received amount get no
			// number or end clip.
			foreach (var PAIR in START_AUDIO_MAP)
			{
				var objName = PAIR.Key;
				var configs = new List<SoundConfigParamObject>();

				if (m_amountMap.ContainsKey(objName))
				{
					// The number clips come from Counting; with the second argument true they are
					// taken as an ordered sequence for the amount.
					configs.AddRange(Counting.instance.GetOrderedNumber(m_amountMap[objName], true));
					foreach (var config in configs)
					{
						config.m_isPlayOnAwake = false;
						config.m_groupType = AudioGroupType.CONTENT_AUDIO;
					}
					if (m_configs.ContainsKey(objName))
					{
						m_configs[objName].InsertRange(m_configs[objName].Count, configs);
					}
					else
					{
						m_configs.Add(objName, configs);
					}
				}
			}
		}

		/// <summary>
		/// Load assets for the end section, singular or plural depending on the amount.
		/// </summary>
		/// <param name="assets"></param>
		private void LoadEndAudioAsset(Dictionary<string, string> assets)
		{
			foreach (var PAIR in START_AUDIO_MAP)
			{
				var objName = PAIR.Key;
				var configs = new List<SoundConfigParamObject>();

				if (m_amountMap.ContainsKey(objName))
				{
					// Amounts of 0 and 1 both use the singular noun; only values above 1 use the
					// plural.
					if (m_amountMap[objName] > 1)
					{
						if (END_PLURAL_AUDIO_MAP.ContainsKey(objName))
						{
							var config = new SoundConfigParamObject();
							config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[END_PLURAL_AUDIO_MAP[objName]];
							config.m_uniqueId = AUDIO_PREFIX + objName + END_PLURAL_AUDIO_MAP[objName];
							config.m_isPlayOnAwake = false;
							config.m_groupType = AudioGroupType.CONTENT_AUDIO;
							configs.Add(config);
						}
					}
					else
					{
						var config = new SoundConfigParamObject();
						config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[END_SINGULAR_AUDIO_MAP[objName]];
						config.m_uniqueId = AUDIO_PREFIX + objName + END_SINGULAR_AUDIO_MAP[objName];
						config.m_isPlayOnAwake = false;
						config.m_groupType = AudioGroupType.CONTENT_AUDIO;
						configs.Add(config);
					}
					if (m_configs.ContainsKey(objName))
					{
						m_configs[objName].InsertRange(m_configs[objName].Count, configs);
					}
					else
					{
						m_configs.Add(objName, configs);
					}
				}
			}
		}

		/// <summary>
		/// Preload Coroutine, piece of all parts together.
		/// </summary>
		/// <param name="assets"></param>
		/// <returns></returns>
		private IEnumerator PreloadAudios(Dictionary<string, string> assets)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
			// Waits for the first stat so the amount and end clips can be chosen; if the
			// statistics request never yields a value, audio stays disabled.
			while (!m_setAmount)
			{
				yield return null;
			}
			// Order matters: start, amount and end loaders each append, so swapping them reorders
			// the spoken sentence.
			LoadStartAudioAsset(assets);
			LoadAmountAudioAsset(assets);
			LoadEndAudioAsset(assets);
			m_audioSet = true;
		}

		/// <summary>
		/// Setting up touch event.
		/// </summary>
		/// <param name="child"></param>
		/// <param name="pointerEventHandler"></param>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			// Tap and hold both play the same sentence; the object name is the key into m_configs.
			pointerEventHandler.OnTapAction += () => PlayAudio(child.name);
			pointerEventHandler.OnHoldAction += () => PlayAudio(child.name);
		}

		/// <summary>
		/// Playing audio for the tapped object.
		/// </summary>
		/// <param name="key">
		/// Key to find the audio list
		/// </param>
		private void PlayAudio(string key)
		{
			if (!m_audioSet)
			{
				return;
			}
			// Stops any content audio first so two sentences never overlap.
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
			// The English branch uses the plain object name; any other language appends _INT to
			// reach the localized playlists.
			if (MarketAndLanguage.GetLanguage() == Language.en_US)
			{
				if (m_configs.ContainsKey(key))
				{
					var soundConfigs = m_configs[key];
					for (int i = 0; i < currentSoundConfigs.Count; i++)
					{
						if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
						{
							UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
							UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
						}
					}
					currentSoundConfigs.Clear();
					// Keeps the configs returned by PlayPlaylist so the next tap can release them
					// by id.
					currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(soundConfigs, (bool success) => { }, true));
				}
			}
			else
			{
				key += "_INT";
				if (!m_configs.ContainsKey(key))
				{
					return;
				}
				for (int i = 0; i < currentSoundConfigs.Count; i++)
				{
					if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
					{
						UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
						UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
					}
				}
				currentSoundConfigs.Clear();
				currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs[key], (bool success) => { }, true));
			}
		}

		/// <summary>
		/// The callback when user usage statistics is successfully returned.
		/// </summary>
		/// <param name="response">
		/// Holds the payload.
		/// </param>
		private void OnReceivedStatistics(CYDAVIKWebServicesResponse<CYDAVIK.Models.V1.UserUsageStatisticsPayload> response)
		{
			CYDAVIK.Models.V1.UserUsageStatisticsPayload payload = response.m_payload;
			// Each missing section of the payload is skipped, leaving those counts and their audio
			// unset.
			if (payload != null)
			{
				if (payload.cumulative != null)
				{
					// Activities completed by type.
					if (payload.cumulative.activitiesCompletedByType != null)
					{
						SetAmount(BOOKS, payload.cumulative.activitiesCompletedByType.books);
						SetAmount(ART, payload.cumulative.activitiesCompletedByType.art);
						SetAmount(PUZZLES, payload.cumulative.activitiesCompletedByType.puzzles);
						SetAmount(SONGS, payload.cumulative.activitiesCompletedByType.songs);
						SetAmount(GAMES, payload.cumulative.activitiesCompletedByType.games);
					}
					// Total activities completed.
					SetAmount(TOTAL, payload.cumulative.activitiesCompleted);

					// Stars earned
					if (payload.cumulative.starsEarned != null)
					{
						SetAmount(WHITE_STARS, payload.cumulative.starsEarned.whiteStars);
						SetAmount(GOLD_STARS, payload.cumulative.starsEarned.goldStars);
					}
				}
				if (payload.daily != null)
				{
					//Tickets earned today.
					SetAmount(TICKETS, payload.daily.ticketsEarned);
				}
			}
		}

		/// <summary>
		/// Set the amount of the user's result corresponding to its object.
		/// </summary>
		/// <param name="objectName"></param>
		/// <param name="amount"></param>
		private void SetAmount(string objectName, int amount)
		{
			if (m_amountMap.ContainsKey(objectName))
			{
				m_amountMap[objectName] = amount;
			}
			else
			{
				m_amountMap.Add(objectName, amount);
			}
			// Text components are looked up by name on first use and cached; for example BooksRead
			// looks for a child named BooksReadAmount.
			if (m_amountTextMap.ContainsKey(objectName + AMOUNT))
			{
				m_amountTextMap[objectName + AMOUNT].text = amount.ToString();
			}
			else
			{
				// Includes inactive children is not requested, so a text object that is inactive
				// at this time is never found.
				TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
				for (int i = 0; i < texts.Length; ++i)
				{
					// Check for texts with the corresponding name.
					if (texts[i].name == objectName + AMOUNT)
					{
						// Store the text under its name.
						m_amountTextMap.Add(objectName + AMOUNT, texts[i]);
					}
				}
				// Set the text if it was found.
				if (m_amountTextMap.ContainsKey(objectName + AMOUNT))
				{
					m_amountTextMap[objectName + AMOUNT].text = amount.ToString();
				}
			}
			// Raised after any single stat, not after all of them.
			m_setAmount = true;
		}
	}
}
