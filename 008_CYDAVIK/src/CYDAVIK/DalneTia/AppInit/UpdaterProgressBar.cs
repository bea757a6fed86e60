/*
 * Cycles short facts on the loading progress bar. Each time the object is enabled, it takes the
 * settings last saved in PlayerPrefs (or the built-in defaults), picks a random set without
 * repeats and shows the first. It then asks the asset service where a newer facts file lives,
 * downloads that JSON from the CDN and stores it only for the next enable. Update advances through
 * the selected facts on a fixed interval.
 */
using System.Collections.Generic;
using System.IO;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit
{
	/// <summary>
	/// Controls which facts are displayed on the progress bar and
	/// in what order, based on properties stored in the facts json file.
	/// </summary>
	public class UpdaterProgressBar : MonoBehaviour
	{
        /// <summary>
		/// Key defined in static_content file
		/// </summary>
		private const string FACTS_GET_ASSETS_KEY = "Loading_Scene";

        /// <summary>
		/// File name of the facts file in PlayerPrefs
		/// </summary>
		private const string FACTS_FILE_KEY = "LoadingSceneFacts";

		/// <summary>
		/// Set in Awake, so the most recently woken instance is the one exposed.
		/// </summary>
		public static UpdaterProgressBar instance { get; private set; }

		/// <summary>
		/// The number of facts to cycle through per loading screen.
		/// </summary>
		private int m_maxFacts = 4;

		/// <summary>
		/// Number of seconds before displaying a new fact.
		/// </summary>
		private float m_secondsPerFact = 5;

		/// <summary>
		/// List of all possible facts.
		/// </summary>
		private string[] m_facts = new string[]    // May be populated by saved facts file
		{
							"Hamsters have pouches inside their cheeks to save food for later.",
							"Many owls hunt and fly only at night.",
							"An elephant’s large ears help keep it cool in hot weather.",
							"There are more than 250 kinds of monkeys in the world today.",
							"Most animals cannot drink salt water, but seagulls can.",
							"You can only see a rainbow when the sun is behind you.",
							"The sun is so big that a million Earths could fit inside it.",
							"Jupiter is bigger than all of the other planets put together.",
							"Saturn has over 50 moons.",
							"More than half of the weight of a person's body is water.",
							"In some places the Grand Canyon is more than one mile deep.",
							"The Statue of Liberty was a gift to America from the people of France.",
							"The lowest number that is spelled using the letter a is one thousand.",
							"If you add or subtract two odd numbers, you will always get an even number.",
							"A fact is something you can show is true.",
							"Homophones are different words that sound the same.",
		};
		
		/// <summary>
		/// A rotating list of facts, with length equal to m_maxFacts,
		/// populated when the object is enabled.
		/// </summary>
		private string[] m_selectedFacts;

        /// <summary>
		/// The index of the currently displayed fact.
		/// </summary>
		private int m_selectedIndex;
		
		/// <summary>
		/// The reference to the progress bar text containing facts.
		/// </summary>
		[SerializeField]
		private TMPro.TextMeshProUGUI m_progressText;
		
		/// <summary>
		/// The time elapsed since the last fact was selected.
		/// </summary>
		private float m_timeElapsed = 0;

		void Awake()
		{
			instance = this;
		}
		
		void OnEnable()
		{
			// Saved settings must load before SelectFacts so the selection uses them. The network
			// request comes last because its result only affects later enables.
			LoadSavedFacts();
			SelectFacts();
			RequestUpdatedFacts();
		}

		/// <summary>
		/// Attempts to load the facts file, if it exists, in PlayerPrefs.
		/// </summary>
		private void LoadSavedFacts()
		{
			Facts facts;

			// Nothing changes unless the key exists and the stored text parses. On success, all
			// three settings are replaced together.
			if (PlayerPrefs.HasKey(FACTS_FILE_KEY) &&
			    DeserializeFacts(PlayerPrefs.GetString(FACTS_FILE_KEY), out facts))
			{
				m_maxFacts = facts.m_maxFacts;
				m_secondsPerFact = facts.m_secondsPerFact;
				m_facts = facts.m_facts;
			}
		}
		
		/// <summary>
		/// Randomly selects facts from the available facts, no repeats.
		/// </summary>
		private void SelectFacts()
		{     
			List<int> selectedIndices = new List<int>();

			// Select up to m_maxFacts different facts
			while (selectedIndices.Count < m_maxFacts &&
			       selectedIndices.Count < m_facts.Length)
			{
				// Random.Range with integer bounds excludes the upper bound, so indices run from 0
				// to m_facts.Length - 1.
				int newFactIndex = UnityEngine.Random.Range(0, m_facts.Length);

				// Look for an unused fact to display
				while (selectedIndices.Contains(newFactIndex))
				{
					// Steps forward, wrapping around, until an unused index is found. With 16
					// facts where 15 and 0 are taken, a roll of 15 becomes 1. The outer loop keeps
					// the count below the fact count, so a free index always exists.
					newFactIndex = (newFactIndex + 1) % m_facts.Length;
				}

				selectedIndices.Add(newFactIndex);
			}

			m_selectedFacts = new string[selectedIndices.Count];

			for (int i = 0; i < m_selectedFacts.Length; i++)
			{
				m_selectedFacts[i] = m_facts[selectedIndices[i]];
			}

			if (m_progressText != null)
			{
				// Show the first fact upon initialization
				m_progressText.text = m_selectedFacts[m_selectedIndex];
			}
		}
		
		/// <summary>
		/// Requests the updated static content file to retrieve facts.
		/// </summary>
		private void RequestUpdatedFacts()
		{
			WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>(FACTS_GET_ASSETS_KEY, OnRequestFactsComplete, OnGetAssetsFailed, null);
		}

		protected void OnGetAssetsFailed()
		{
			Debug.LogError("Failed to retrieve facts");
		}
		
		/// <summary>
		/// Called when the request for updated facts completed.
		/// </summary>
		/// <param name="response">Static content file.</param>
		private void OnRequestFactsComplete(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
		{
			string assetUrl = null;
			Dictionary<string, string> content;

			// Each check guards the next lookup. The outer asset map is keyed by
			// FACTS_GET_ASSETS_KEY, and the inner map by FACTS_FILE_KEY, whose value is the file's
			// path relative to the CDN root.
			if (!response.m_success ||
			    response.m_payload == null ||
			    response.m_payload.m_assets == null ||
			    !response.m_payload.m_assets.TryGetValue(FACTS_GET_ASSETS_KEY, out content) ||
			    !content.TryGetValue(FACTS_FILE_KEY, out assetUrl))
			{
				Debug.LogError("Request for facts failed");
				return;
			}

			// Format the download path
			assetUrl = string.Format("{0}/{1}",
				WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl),
				assetUrl);

			// Make the request to download the more recent facts JSON
			LoadWebAssetRequest<RuntimeTextAsset> request = new LoadWebAssetRequest<RuntimeTextAsset>
			{
				m_url = assetUrl,
				m_callback = OnFactsDownloaded
			};

			// The URL is the CDN content root, a slash, then the relative path, so root R and path
			// facts.json give R/facts.json. The result arrives in OnFactsDownloaded.
			WebServicesWrapper.instance.GetAsset(request);
		}

		/// <summary>
		/// Called when the request for the facts file has completed.
		/// If the downloaded facts can be deserialized, they are saved
		/// in PlayerPrefs to be used the next time the loading screen is shown.
		/// </summary>
		/// <param name="success">Determines successful download status.</param>
		/// <param name="asset">The downloaded facts file.</param>
		/// <param name="request">Contains download information.</param>
		private void OnFactsDownloaded(bool success, RuntimeTextAsset asset, LoadWebAssetRequest<RuntimeTextAsset> request)
		{
			if (success && !string.IsNullOrEmpty(asset.text))
			{
				Facts facts;

				if (DeserializeFacts(asset.text, out facts))
				{
					// The raw text is stored only after it parses, so a file that failed here
					// never reaches PlayerPrefs.
					PlayerPrefs.SetString(FACTS_FILE_KEY, asset.text);
				}
				else
				{
					Debug.LogError("Could not deserialize facts");
				}
			}
			else
			{
				Debug.LogError("Could not download facts");
			}
		}

		private bool DeserializeFacts(string text, out Facts facts)
		{
			try
			{
				// Any parse exception is logged and turned into false with an empty Facts value,
				// so callers need no try block of their own.
				facts = JsonConvert.DeserializeObject<Facts>(text);
				return true;
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
				facts = new Facts();
				return false;
			}
		}
		
		/// <summary>
		/// Updates the fact to display on the progress bar.
		/// </summary>
		void Update()
		{
			if (m_selectedFacts != null)
			{
				m_timeElapsed += Time.deltaTime;

				if (m_timeElapsed >= m_secondsPerFact)
				{
					// Subtracting the interval instead of resetting keeps the overshoot. With 5
					// seconds per fact and 5.2 elapsed, the next change comes 4.8 seconds later.
					// The index wraps, so with 4 facts index 3 returns to 0.
					m_timeElapsed -= m_secondsPerFact;
					m_selectedIndex = (m_selectedIndex + 1) % m_selectedFacts.Length;

					if (m_progressText != null)
					{
						m_progressText.text = m_selectedFacts[m_selectedIndex];
					}
				}
			}
		}
		
		/// <summary>
		/// Hides the parent object of the progress bar.
		/// </summary>
		public void FinishAndDisable()
		{
			// Deactivates the parent rather than this object, so this component needs a parent.
			transform.parent.gameObject.SetActive(false);
		}

		/// <summary>
		/// The shape of the facts JSON, used both for the saved PlayerPrefs copy and for the
		/// downloaded file.
		/// </summary>
		private struct Facts
		{
			[JsonProperty("max_facts")]
			public int m_maxFacts;

			[JsonProperty("seconds_per_fact")]
			public float m_secondsPerFact;
			
            [JsonProperty("facts")]
			public string[] m_facts;
		}
	}
}
