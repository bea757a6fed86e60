/*
 * Extends MWSDataCache with fixed lookup tables and an animal-data loader driven by Transmitter
 * commands. Awake registers handlers for a validated webview and for loaded app data and fills the
 * location, permission and video maps; OnDestroy removes the same handlers. A validated webview
 * fires one enumerate request per endpoint. Once replies have been counted for all of them, a
 * single info request fills m_animalInfo, which GetAnimalInfo and GetAnimalEnumerate read.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
	public class ELAMWSDataCache : MWSDataCache
	{
		protected override void Awake()
		{
			base.Awake();
			Transmitter.instance.AddListener<UnityWebviewValidatedSC>(HandleSC);
			Transmitter.instance.AddListener<AppDataLoadedSC>(HandleSC);

			// The renew-subscription target appends MarketAndLanguage's market string, which is
			// evaluated once here and again when app data loads.
			m_locationMap = new Dictionary<string, string>
			{
				{"LOCATION_CLASS_LOGIN", "TeacherLanding"},
				{"LOCATION_TEACHER_REGPATH", "POPUP_ACCOUNT_UNAVAILABLE"},
				{"LOCATION_TEACHER_HOME", "TeacherHomepage"},
				{"LOCATION_PARENT_HOME", "StudentHomepageMain"},
				{"LOCATION_STUDENT_HOME", "StudentHomepageMain"},
				{"LOCATION_PARENT_REGPATH", "/html5/regpath/survey"},
				{"LOCATION_LIBRARY_REGPATH", "POPUP_ACCOUNT_UNAVAILABLE"},
				{"LOCATION_LIMITED_PARENT", "ClassroomLinkedHomepage"},
				{"LOCATION_LIMITED_PARENT_REGPATH", "/html5/regpath/survey"},
				{"LOCATION_RENEW_SUBSCRIPTION", "ReactivateUserPage" + MarketAndLanguage.GetMarketInfoString()},
				{"LOCATION_DISABLED", "LocationDisabled"},
				{"LOCATION_LIBRARY_HOME", "/html5/librarian/patron_welcome?pop=0"},
				{"LOCATION_UNHANDLED", string.Empty},
				{"LOCATION_ASSESSMENT_CENTER", "AssessmentsMain"},
				{"LOCATION_UNSUB_ASSESSMENT_CENTER", "AssessmentsMain"},
				{"LOCATION_UPDATER_AFTER_LOGIN", "InitAfterLogin"}
			};

			m_goto_permissions = new Dictionary<string, bool>
			{
				{"StudentHomepageMain", true}
			};

			m_videoMap = new Dictionary<string, string>
			{
				{"wia_ana_and_traci.mp4", "what_is_abc_mouse.mp4"},
				{"wia_html5_shell_classroom_end_20160212.mp4", "locales/en-US/what_is_abc_mouse.mp4"},
				{"wia_cn.mp4", "locales/zh-CN/what_is_abc_mouse.mp4"},
				{"wia_japan.mp4", "locales/ja-JP/what_is_abc_mouse.mp4"}
			};
		}

		/// <summary>
		/// Rebuilds the renew-subscription entry with the current market string, adding the key if
		/// it is missing.
		/// </summary>
		public void HandleSC(AppDataLoadedSC command)
		{
			if (m_locationMap.ContainsKey("LOCATION_RENEW_SUBSCRIPTION"))
			{
				m_locationMap["LOCATION_RENEW_SUBSCRIPTION"] = "ReactivateUserPage" + MarketAndLanguage.GetMarketInfoString();
			}
			else
			{
				m_locationMap.Add("LOCATION_RENEW_SUBSCRIPTION", "ReactivateUserPage" + MarketAndLanguage.GetMarketInfoString());
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			Transmitter.instance.RemoveListener<UnityWebviewValidatedSC>(HandleSC);
			Transmitter.instance.RemoveListener<AppDataLoadedSC>(HandleSC);
		}

		public void HandleSC(UnityWebviewValidatedSC command)
		{
			// Requests are sent without waiting for each other, so replies may arrive in either
			// order, and all of them go to the same callback.
			foreach (string animalRequest in ANIMALS_ENUMERATE_ENDPOINTS)
			{
				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AnimalEnumeratePayload>>(animalRequest,
					new Dictionary<string, string>
					{
						{"arguments", string.Empty}
					},
					OnAnimalEnumeratePayloadReceived, null, null, 2);
			}
		}

		/// <summary>
		/// Appends each response to m_animalsList and counts the replies. The info request is
		/// sent once a reply has arrived for every enumerate endpoint, whatever each one holds.
		/// </summary>
		private void OnAnimalEnumeratePayloadReceived(CYDAVIKWebServicesResponse<AnimalEnumeratePayload> payload)
		{
			m_animalsList.AddRange(payload.m_payload.m_assets);
			m_animalEnumerateResponses++;

			//Don't call animal info until both requests are completed (farm & zoo)
			if (m_animalEnumerateResponses < ANIMALS_ENUMERATE_ENDPOINTS.Count)
				return;

			// The names are sent as one array inside an argument array, so replies of
			// ["cow","pig"] and then ["lion"] give arguments [["cow","pig","lion"]].
			Dictionary<string, string> getAnimalPayload = new Dictionary<string, string>
			{
				{"arguments", JsonConvert.SerializeObject(new object[]{m_animalsList.ToArray()})}
			};

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAnimalInfoPayload>>(ANIMAL_INFO_ENDPOINT,
				getAnimalPayload,
				OnAnimalInfoPayloadReceived, null, null, 2);
		}

		private void OnAnimalInfoPayloadReceived(CYDAVIKWebServicesResponse<GetAnimalInfoPayload> payload)
		{
			// On failure the previous m_animalInfo stays in place, and it is empty at start.
			if (!payload.m_success)
			{
				Debug.LogError("Animal info request failed.");
				return;
			}

			m_animalInfo = payload.m_payload.m_assets;
		}

		/// <summary>
		/// Returns null and logs when the name is absent, which is the case for every name before
		/// the info reply arrives.
		/// </summary>
		public AnimalInfo GetAnimalInfo(string animal)
		{
			if (m_animalInfo.ContainsKey(animal))
				return m_animalInfo[animal];

			Debug.LogError(animal + " not found in animals info list");
			return null;

		}

		/// <summary>
		/// Keeps entries whose m_section is exactly "farm" or exactly "zoo", compared
		/// case-sensitively, in dictionary order. When nothing matches, including before the info
		/// reply, it logs and returns null rather than an empty list.
		/// </summary>
		public List<string> GetAnimalEnumerate(bool isFarm)
		{
			Dictionary<string, AnimalInfo> selectedAnimals = new Dictionary<string, AnimalInfo>();

			if (isFarm)
			{
				foreach (string key in m_animalInfo.Keys)
				{
					if (m_animalInfo[key].m_section == "farm")
					{
						selectedAnimals.Add(key, m_animalInfo[key]);
					}
				}
			}
			else
			{
				foreach (string key in m_animalInfo.Keys)
				{
					if (m_animalInfo[key].m_section == "zoo")
					{
						selectedAnimals.Add(key, m_animalInfo[key]);
					}
				}
			}
			
			if (selectedAnimals.Count == 0)
			{
				Debug.LogError("No animals to enumerate. Check animal pages requests.");
				return null;
			}
			
			return selectedAnimals.Keys.ToList();
		}

		private const string ANIMAL_INFO_ENDPOINT = "animal_get_info";
		private static readonly List<string> ANIMALS_ENUMERATE_ENDPOINTS = new List<string>
		{
			"animal_enumerate_farm_animals",
			"animal_enumerate_zoo_animals"
		};

		/// <summary>
		/// Names gathered from all enumerate replies, in the order the replies arrive.
		/// </summary>
		private List<string> m_animalsList = new List<string>();
		/// <summary>
		/// The number of enumerate replies received so far, compared with the endpoint count.
		/// </summary>
		private int m_animalEnumerateResponses = 0;
		private Dictionary<string, AnimalInfo> m_animalInfo = new Dictionary<string, AnimalInfo>();
	}
}
