/*
 * Shows the user's ticket totals and animates today's tickets as numbered ticket cards with tally
 * rows of five marks, split into pages of 25 with a carousel of dots. Awake requests usage
 * statistics. When they arrive, OnUsageStatisticsLoaded fills the two labels, caches the container
 * objects and starts SetupCountByArea, which builds one dot per page and fills the first page
 * through UpdatePageTickets. A count-by button runs StartCounting, which rebuilds the pages step
 * by step and waits on the spoken running total after each step. The flags isCounting and
 * ticketsLoaded gate carousel input, and the asset map from OnReceivedData supplies the path of
 * every clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UsageStatistics;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.UI.V1;

namespace CYDAVIK.DalneTia.AboutMe
{
	/// <summary>
	/// Page component that owns the ticket, tally and dot containers and the coroutines that fill
	/// them. pageFillCoroutine and countByCoroutine hold the running fill and count, so a new one
	/// can stop the old one first.
	/// </summary>
	[Serializable]
	public class MyTicketsLandingPage : BasePageWithParameters
	{
		//=========================================================================
		#region Member Variables
		//=========================================================================
		private readonly string PREFAB_NAME = "Pages/MyTicketsUI";

		/// <summary>
		/// Pressed, highlighted and normal color of the dot for the page on screen.
		/// </summary>
		Color32 _selectedColor = new Color32(255, 126, 0, 255);
		/// <summary>
		/// Pressed, highlighted and normal color of every other dot.
		/// </summary>
		Color32 _unselectedColor  = new Color32(219, 219, 219, 255);

		TextMeshProUGUI _totalTicketsText, _dailyTicketsText;
		/// <summary>
		/// _totalPages starts at 1, but ClearCountByArea(true) resets it to 0 before OnDotLoaded
		/// counts the dots back up, one per loaded dot.
		/// </summary>
		int _totalTickets, _dailyTickets, _totalPages = 1;
		GameObject _ticketArea, _tallyArea, _dotsArea, _leftCarousel, _rightCarousel;

		/// <summary>
		/// Configs returned by the last PlayPlaylist call, kept so the next count step or total
		/// readout can stop and release them before it starts its own.
		/// </summary>
		private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();
		/// <summary>
		/// Maps clip names to relative paths for the MyTickets entry; GetTicketNumberParamObjects
		/// builds keys such as daily_7 or total_300 from the prefixes below.
		/// </summary>
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
		private const string ASSETS_KEY = "MyTickets";
		private const string USAGE_STATISTICS = "user_get_usage_statistics";
		private const string TICKET_PREFAB = "Ticket";
		private const string TALLY_PREFAB = "Tally";
		private const string DOT_PREFAB = "CarouselDot";
		/// <summary>
		/// Because 25 is a multiple of TICKS_PER_ROW, each page begins on a fresh tally row when a
		/// count runs on from one page to the next.
		/// </summary>
		private const int TICKETS_PER_PAGE = 25;
		private const int TICKS_PER_ROW = 5;
		private const string AUDIO_PREFIX = "my_tickets_";
		private const string YOU_HAVE_VO = "you_have";
		private const string TICKETS_VO = "tickets";
		private const string DAILY_VO = "daily_";
		private const string TOTAL_VO = "total_";
		private const string NO_NEW_TICKETS_VO = "no_tickets_earned";
		private const string HUNDRED = "hundred";
		private const string THOUSAND = "thousand";
		private const string MY_AVATAR_VO = "avatar_shop";
		private const string MY_ROOM_VO = "furniture_shop";
		private const string MY_HAMSTER_VO = "hamster_shop";
		private const string MY_AQUARIUM_VO = "aquarium_shop";

		private const string AVATAR_SHOP        = "BoysClothing";
		private const string FURNITURE_SHOP     = "FurnitureShopLanding";
		private const string HAMSTER_SHOP       = "HamsterShop";
		private const string AQUARIUM_SHOP      = "AquariumShop";
		private const string BACK_BUTTON        = "BackButton";
		private const string ONE_TICKET_BUTTON  = "Count By (1)";
		private const string TWO_TICKETS_BUTTON = "Count By (2)";
		private const string FIVE_TICKETS_BUTTON = "Count By (5)";
		private const string TEN_TICKETS_BUTTON = "Count By (10)";
		private const string TOTAL_TICKETS_BUTTON = "TotalTickets";
		private const string LEFT_CAROUSEL_BUTTON = "LeftArrow";
		private const string RIGHT_CAROUSEL_BUTTON = "RightArrow";

		/// <summary>
		/// yieldCountBy holds StartCounting in its wait loop until CountByAudioFinished clears it,
		/// and isCounting blocks the carousel and the total readout while a count runs.
		/// </summary>
		private bool yieldCountBy;
		private bool isCounting;
		/// <summary>
		/// Set once a page fill or a full count finishes; carousel taps are ignored while it is
		/// false.
		/// </summary>
		private bool ticketsLoaded;

		/// <summary>
		/// Index of the highlighted dot; it must remain a valid child index of the dots area,
		/// because SetCarouselDot recolors that child first.
		/// </summary>
		private int currentPage;
		private IEnumerator countByCoroutine;
		private Coroutine pageFillCoroutine;

		/// <summary>
		/// Prefix for every clip path; Awake replaces the initial value with the content root
		/// returned by the web services wrapper.
		/// </summary>
		private string contentURL = "https://test-content.example";

		/// <summary>
		/// During the audio wait, m_timer counts down by one each frame from m_oldTimer. This sets
		/// a limit of about 300 frames that does not depend on clip length.
		/// </summary>
		private float m_timer;
		private float m_oldTimer;
		#endregion //Members

		//=========================================================================
		#region MonobehaviourMethods
		//=========================================================================

		protected override void Awake()
		{
			// Captured once and used only as a fixed base for m_timer, not as an elapsed time.
			m_oldTimer = Time.time;
			base.Awake();

			contentURL = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);

			// Both lookups use fixed hierarchy paths. If a child is renamed, Find returns null and
			// the GetComponent call throws.
			_totalTicketsText = transform.Find("Content/MainContainer/TopBarUI/ButtonWithParameters/TotalTickets/Tickets").GetComponent<TextMeshProUGUI>();
			_dailyTicketsText = transform.Find("Content/MainContainer/MainPageUI/CountByUI/TicketsToday/TicketsLabel").GetComponent<TextMeshProUGUI>();

			// The response comes back later through OnUsageStatisticsLoaded. Until then the
			// containers are unset and no fill coroutine runs.
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UsageStatisticsPayload>>(USAGE_STATISTICS, null, OnUsageStatisticsLoaded, null, null);
		}

		/// <summary>
		/// Completes page setup once statistics arrive: total tickets come from the cached user's
		/// points, and daily tickets come from the response.
		/// </summary>
		void OnUsageStatisticsLoaded(CYDAVIKWebServicesResponse<UsageStatisticsPayload> p_response)
		{
			// Any failure reading either value, such as a missing tickets_earned key or a null
			// payload, sets both counts to zero so neither label shows a stale value.
			try
			{
				_totalTickets = UserDataManager.instance.GetCurrentUser().m_points.Value;
				_dailyTickets = p_response.m_payload.m_daily["tickets_earned"];
			}
			catch (Exception)
			{
				Debug.LogError("Could not read daily or total tickets. Defaulting to zero");
				_totalTickets = 0;
				_dailyTickets = 0;
			}

			_totalTicketsText.text = _totalTickets.ToString();
			_dailyTicketsText.text = _dailyTickets.ToString();

			// These three references must be set before SetupCountByArea starts, because
			// ClearCountByArea and both fill coroutines use them.
			_ticketArea = transform.Find("Content/MainContainer/MainPageUI/CountByUI/MainContainer/TicketCount/TicketArea").gameObject;
			_tallyArea = transform.Find("Content/MainContainer/MainPageUI/CountByUI/MainContainer/TicketCount/TicksArea").gameObject;
			_dotsArea = transform.Find("Content/MainContainer/MainPageUI/CountByUI/PagesCount").gameObject;

			SelectBoyOrGirlClothingShop();
			// Stored so a count-by press can stop this setup, or the page fill it chains into,
			// before rebuilding the area.
			pageFillCoroutine = StartCoroutine(SetupCountByArea());
		}

		/// <summary>
		/// Wires handlers by the child's GameObject name; children with other names get none. Both
		/// arrows are hidden here and stay hidden until SetCarouselDot runs with at least one page.
		/// </summary>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			switch (child.name)
			{
				case ONE_TICKET_BUTTON:
					{
						pointerEventHandler.OnTapAction += OnOneButtonPress;
						break;
					}
				case TWO_TICKETS_BUTTON:
					{
						pointerEventHandler.OnTapAction += OnTwoButtonPress;
						break;
					}
				case FIVE_TICKETS_BUTTON:
					{
						pointerEventHandler.OnTapAction += OnFiveButtonPress;
						break;
					}
				case TEN_TICKETS_BUTTON:
					{
						pointerEventHandler.OnTapAction += OnTenButtonPress;
						break;
					}
				case LEFT_CAROUSEL_BUTTON:
					{
						_leftCarousel = child;
						_leftCarousel.SetActive(false);
						pointerEventHandler.OnTapAction += OnLeftCarouselButtonPress;
						break;
					}
				case RIGHT_CAROUSEL_BUTTON:
					{
						_rightCarousel = child;
						_rightCarousel.SetActive(false);
						pointerEventHandler.OnTapAction += OnRightCarouselButtonPress;
						break;
					}
				case TOTAL_TICKETS_BUTTON:
					{
						// The total label responds to a hold rather than a tap.
						pointerEventHandler.OnHoldAction += OnTotalTicketsButtonHold;
						break;
					}
				case BACK_BUTTON:
					{
						pointerEventHandler.OnTapAction += OnBackButtonClicked;
						break;
					}
			}
		}

		/// <summary>
		/// Takes the MyTickets entry from the assets response; m_audioAssets is null afterwards
		/// only if that entry itself is null.
		/// </summary>
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			if (data.m_payload != null)
			{
				GetAssetsPayload payload = data.m_payload;
				m_audioAssets = payload.m_assets[ASSETS_KEY];
			}
			else
			{
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}

			// Runs whether or not the payload arrived, so the loading indicator is hidden in both
			// cases.
			PreloadAudioButtons();
		}
		#endregion //MonobehaviourMethods

		#region Event Callback Methods

		/// <summary>
		/// Each count-by handler stops the previous count through StopCoroutineAndReset, which also
		/// clears isCounting, and then starts a new count with its own step.
		/// </summary>
		private void OnOneButtonPress()
		{
			if (countByCoroutine != null)
			{
				StopCoroutineAndReset(countByCoroutine);
			}

			countByCoroutine = StartCounting(1);
			StartCoroutine(countByCoroutine);
		}

		private void OnTwoButtonPress()
		{
			if (countByCoroutine != null)
			{
				StopCoroutineAndReset(countByCoroutine);
			}

			countByCoroutine = StartCounting(2);
			StartCoroutine(countByCoroutine);
		}

		private void OnFiveButtonPress()
		{
			if (countByCoroutine != null)
			{
				StopCoroutineAndReset(countByCoroutine);
			}

			countByCoroutine = StartCounting(5);
			StartCoroutine(countByCoroutine);
		}

		private void OnTenButtonPress()
		{
			if (countByCoroutine != null)
			{
				StopCoroutineAndReset(countByCoroutine);
			}

			countByCoroutine = StartCounting(10);
			StartCoroutine(countByCoroutine);
		}

		/// <summary>
		/// Builds the dot row for the fetched daily count and then fills page 0 without audio.
		/// </summary>
		IEnumerator SetupCountByArea()
		{
			ClearCountByArea(true);
			// Destroy takes effect at the end of the frame, so waiting one frame lets the old dots
			// leave the hierarchy before new ones are added and indexed.
			yield return null;

			// For example, 53 tickets gives ceil(2.12) = 3 pages; 0 tickets gives no dots, so
			// SetCarouselDot then only hides the arrows.
			int pages = Mathf.CeilToInt((float)_dailyTickets / TICKETS_PER_PAGE);

			// Each dot is awaited before the next, so the index it captures in OnDotLoaded matches
			// its child position.
			for(int i = 0; i < pages; ++i)
				yield return AddCarouselDot();

			yield return null;
			SetCarouselDot(0);

			pageFillCoroutine = StartCoroutine(UpdatePageTickets());
		}

		/// <summary>
		/// Replays today's tickets from 1, adding up to increment tickets per step, turning pages
		/// every 25, and speaking the running total after each step.
		/// </summary>
		IEnumerator StartCounting(int increment)
		{
			// Stops a page fill in progress, so it cannot add tickets while this count clears and
			// rebuilds the area.
			if (pageFillCoroutine != null)
			{
				StopCoroutine(pageFillCoroutine);
				pageFillCoroutine = null;
			}

			yield return null;
			isCounting = true;
			UnityAudioPlayerController.instance.StopAllSounds();

			m_timer = m_oldTimer;

			ClearCountByArea(true);

			// With nothing earned today, isCounting stays true until the no-tickets clip ends and
			// its ResetAndUnmute callback clears it.
			if (_dailyTickets == 0)
			{
				UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + NO_NEW_TICKETS_VO);
				yield break;
			}

			//Add the first page so the roll can start
			yield return AddCarouselDot();
			yield return null;

			// The count always starts on the single fresh page at index 0; later pages are
			// appended as the count grows.
			SetCarouselDot(0);

			int ticketsInPage = 0;
			int currentTickCount = 0;
			int ticketNumber = 0;
			GameObject currentTick = gameObject;

			// Example with 7 daily tickets and step 5: i = 1 adds tickets 1 to 5 and speaks 5; i =
			// 6 adds 6 and 7, breaks at 7 and speaks 7; i = 11 ends the loop.
			for (int i = 1; i <= _dailyTickets; i += increment)
			{
				//New page with dots
				if (ticketsInPage >= TICKETS_PER_PAGE)
				{
					ClearCountByArea();
					ticketsInPage -= TICKETS_PER_PAGE;
					yield return AddCarouselDot();

					//After creating an additional dot, force update to last page showing the new dot and the new numbers
					SetCarouselDot(_totalPages - 1);
				}


				//increments up to ten at a time
				for (int j = 0; j < increment; ++j)
				{
					string finalValue = (i + j).ToString();
					BundleStorage.GetGameObjectCallback OnTicketLoaded = (isSuccess, gameObject, request) =>
					{
						if (!isSuccess) { return; }

						GameObject go = gameObject;
						go.transform.SetParent(_ticketArea.transform, false);
						go.GetComponentInChildren<TextMeshProUGUI>().text = finalValue;
					};

					//gray ticket
					yield return BundleStorage.instance.WaitForGameObject(PREFAB_NAME, OnTicketLoaded, TICKET_PREFAB, this);
					ticketsInPage++;

					//When adding multiple tickets on a single row, check if we couldve gone over since the for was on the count always and we might have anticipated the count by more than one in our for loop
					if( ticketsInPage >= TICKETS_PER_PAGE && j < (increment - 1))
					{
						ClearCountByArea();
						ticketsInPage -= TICKETS_PER_PAGE;
						yield return AddCarouselDot();

						//After creating an additional dot, force update to last page showing the new dot and the new numbers
						SetCarouselDot(_totalPages - 1);
					}

					//Tick Row
					if (currentTickCount % TICKS_PER_ROW == 0)
					{
						BundleStorage.GetGameObjectCallback OnTallyLoaded = (isSuccess, gameObject, request) =>
						{
							if (!isSuccess) { return; }

							// The lambda captures the loop's currentTick, so this assignment is
							// what the mark code below uses.
							currentTick = gameObject;
							currentTick.transform.SetParent(_tallyArea.transform, false);

							//transparent ticks
							if (currentTickCount % TICKS_PER_ROW == 0)
							{
								foreach (Transform t in currentTick.transform)
								{
									t.gameObject.SetActive(false);
								}
							}
						};
						yield return BundleStorage.instance.WaitForGameObject(PREFAB_NAME, OnTallyLoaded, TALLY_PREFAB, this);
					}

					//orange ticks
					if(currentTick != null)
					{
						// Reveals one mark per ticket; for example, the eighth ticket (count 7)
						// lights child 7 % 5 = 2 of the current row.
						currentTick.transform.GetChild(currentTickCount % TICKS_PER_ROW).gameObject.SetActive( true );
					}

					currentTickCount++;

					//When adding multiple tickets on a single row, check if the current addition puts us equal to the amount of tickets we've earned today and exit for loop
					if (i + j >= _dailyTickets)
						break;
				}

				//increment our ticketnumber the amount of times we incremented the count
				ticketNumber += increment;
				if (ticketNumber > _dailyTickets)
				{
					//Make sure we dont read too high when we're loading multiple tickets on a single row
					ticketNumber = _dailyTickets;
				}


				//AUDIO


				if (m_audioAssets == null)
				{
					Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				}
				else
				{
					//Stop the intro
					for (int soundIndex = 0; soundIndex < currentSoundConfigs.Count; ++soundIndex)
					{
						if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[soundIndex].m_uniqueId) != null)
						{
							UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[soundIndex].m_uniqueId);
							UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[soundIndex].m_uniqueId);
						}
					}
					currentSoundConfigs.Clear();

					//creating a playlist of spoken numbers
					currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(GetTicketNumberParamObjects(ticketNumber, true, AudioGroupType.EFFECT_AUDIO), CountByAudioFinished));

					// The running total is spoken from the daily_ clips on the effect channel, and
					// CountByAudioFinished ends this wait.
					yieldCountBy = true;
					// Leaves when the clip ends or when m_timer falls more than 300 below its
					// base, after 301 frames, whichever comes first.
					while (yieldCountBy)
					{
						m_timer--;
						if( m_timer < ( m_oldTimer - 300f ) )
						{
							yieldCountBy = false;
							m_timer = m_oldTimer;
						}
						yield return null;
					}
				}
			}
			// Only a count that runs to completion reaches these lines; a stopped one leaves the
			// flags to StopCoroutineAndReset.
			ticketsLoaded = true;
			isCounting = false;
		}

		/// <summary>
		/// Registered as the finished callback of the four shop clips and called by ResetAndUnmute
		/// and OnPlaylistFinished.
		/// </summary>
		private void UnmuteCountBy(string soundUniqueID)
		{
		}

		/// <summary>
		/// Ends the wait loop in StartCounting and resets the countdown for the next step.
		/// </summary>
		private void CountByAudioFinished(bool success)
		{
			m_timer = m_oldTimer;
			yieldCountBy = false;
		}

		/// <summary>
		/// Empties the ticket and tally containers. With completeClear set, it also removes every
		/// dot and resets the page index and page count, so dots can be rebuilt from index 0.
		/// </summary>
		void ClearCountByArea(bool completeClear = false)
		{
			//being ticket count area
			foreach(Transform t in _ticketArea.transform)
			{
				// Destroy is deferred to the end of the frame, so childCount still includes these
				// objects until then.
				Destroy(t.gameObject);
			}
			//being tally mark area
			foreach(Transform t in _tallyArea.transform)
			{
				Destroy(t.gameObject);
			}

			//If this is called at the size of the Dot Count Area, destroy all dots and add them back in the loop
			if (completeClear)
			{
				foreach (Transform t in _dotsArea.transform)
				{
					Destroy(t.gameObject);
				}

				currentPage = 0;
				_totalPages = 0;
			}
		}

		/// <summary>
		/// Moves one page back, but only when no count is running and the current page has finished
		/// filling.
		/// </summary>
		void OnLeftCarouselButtonPress()
		{
			if (isCounting || !ticketsLoaded)
			{
				return;
			}

			// StopAllCoroutines halts every coroutine on this component, not only the page fill.
			StopAllCoroutines();
			// On the first page, currentPage - 1 is out of range, so SetCarouselDot leaves the
			// selection as it is and that same page is filled again.
			SetCarouselDot(currentPage - 1);

			pageFillCoroutine = StartCoroutine(UpdatePageTickets());
		}

		/// <summary>
		/// Same gating as the left arrow; past the last page, SetCarouselDot rejects the index and
		/// the current page is filled again.
		/// </summary>
		void OnRightCarouselButtonPress()
		{
			if (isCounting || !ticketsLoaded)
			{
				return;
			}

			StopAllCoroutines();
			SetCarouselDot(currentPage + 1);

			pageFillCoroutine = StartCoroutine(UpdatePageTickets());
		}

		IEnumerator AddCarouselDot()
		{
			//get the load status so we can make it wait for the load. This was necessary due to having to pass the index of the dot to its listener
			bool loaded = false;

			//gray dot
			BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, (isSuccess, _gameObject, request) => { loaded = true; OnDotLoaded(isSuccess, _gameObject, request); }, DOT_PREFAB, this);

			// The flag is set before OnDotLoaded runs, even when the load fails, so the wait
			// always ends; a failed load adds no dot and leaves _totalPages unchanged.
			while (!loaded)
				yield return null;
		}

		/// <summary>
		/// Parents a loaded dot under the dots area, gives it a tap listener for its own page,
		/// paints it gray and counts it as a page.
		/// </summary>
		void OnDotLoaded(bool isSuccess, GameObject gameObject, AssetBundleRequest request)
		{
			if (!isSuccess) { return; }

			GameObject go = gameObject;
			go.transform.SetParent(_dotsArea.transform, false);
			// Captured before the increment below, so the first dot gets 0 and the second gets 1,
			// matching their child order.
			int dotPageIndex = _totalPages;
			go.GetComponent<Button>().onClick.AddListener(() =>
			{
				// Dot taps follow the same gating as the arrows.
				if (isCounting || !ticketsLoaded)
				{
					return;
				}

				// Stops the page that is still filling, so two UpdatePageTickets runs never add
				// tickets to the same area.
				if (pageFillCoroutine != null)
				{
					StopCoroutine(pageFillCoroutine);
				}
				SetCarouselDot(dotPageIndex);

				pageFillCoroutine = StartCoroutine(UpdatePageTickets());
			});

			//set the default color for a gray dot
			ColorBlock cb = go.GetComponent<Button>().colors;

			Color temporalColor = _unselectedColor;
			cb.pressedColor = temporalColor;

			temporalColor = temporalColor;
			cb.highlightedColor = temporalColor;

			temporalColor = temporalColor;
			cb.normalColor = temporalColor;

			go.GetComponent<Button>().colors = cb;

			//count pages
			_totalPages++;
		}

		/// <summary>
		/// Moves the highlight from currentPage to pos and shows only the arrows that lead to an
		/// existing page.
		/// </summary>
		void SetCarouselDot(int pos)
		{
			if (_totalPages == 0)
			{
				_leftCarousel.SetActive(false);
				_rightCarousel.SetActive(false);
				return;
			}

			//check bounds
			if (pos < 0 || pos >= _totalPages)
			{
				// An out-of-range request changes neither the selection nor the arrows.
				Debug.Log("Invalid position selected in Dot Carousel");
				return;
			}

			//graying out the previously selected dot
			GameObject go = _dotsArea.transform.GetChild(currentPage).gameObject;
			// The old dot is looked up by currentPage, which is 0 right after
			// ClearCountByArea(true), so this works on the first call after a rebuild.
			ColorBlock cb = go.GetComponent<Button>().colors;

			Color temporalColor = _unselectedColor;
			cb.pressedColor = temporalColor;

			temporalColor = temporalColor;
			cb.highlightedColor = temporalColor;

			temporalColor = temporalColor;
			cb.normalColor = temporalColor;

			go.GetComponent<Button>().colors = cb;

			//update the new selection
			currentPage = pos;

			go = _dotsArea.transform.GetChild(pos).gameObject;
			cb = go.GetComponent<Button>().colors;

			temporalColor = _selectedColor;
			cb.pressedColor = temporalColor;
			temporalColor = temporalColor;
			cb.highlightedColor = temporalColor;
			temporalColor = temporalColor;
			cb.normalColor = temporalColor;

			go.GetComponent<Button>().colors = cb;

			// Both arrows are shown and then hidden at the ends; with a single page, both end up
			// hidden.
			_leftCarousel.SetActive(true);
			_rightCarousel.SetActive(true);

			if (currentPage == 0)
				_leftCarousel.SetActive(false);

			if (currentPage == _totalPages - 1)
				_rightCarousel.SetActive(false);
		}


		/// <summary>
		/// Fills the current page silently with its numbered tickets and tally marks, without the
		/// per-step audio of StartCounting.
		/// </summary>
		IEnumerator UpdatePageTickets()
		{
			ClearCountByArea();
			ticketsLoaded = false;

			// For example, 53 tickets on page 2 leaves 53 - 50 = 3, labelled 51 to 53 below. With
			// 25 or fewer tickets, the whole count is used on any page.
			int ticketsInPage = _dailyTickets > TICKETS_PER_PAGE ? _dailyTickets - (currentPage * TICKETS_PER_PAGE) : _dailyTickets;
			int ticketsToAdd = ticketsInPage > TICKETS_PER_PAGE ? TICKETS_PER_PAGE : ticketsInPage;

			GameObject currentTick = gameObject;

			int currentTickCount = 0;

			for (int i = 1; i <= ticketsToAdd; ++i)
			{
				// Labels continue across pages; for example, the first ticket on page 1 reads 26.
				string finalValue = (i + (TICKETS_PER_PAGE * currentPage)).ToString();
				BundleStorage.GetGameObjectCallback OnTicketLoaded = (isSuccess, gameObject, request) =>
				{
					if (!isSuccess) { return; }

					GameObject go = gameObject;
					go.transform.SetParent(_ticketArea.transform, false);
					go.GetComponentInChildren<TextMeshProUGUI>().text = finalValue;
				};

				//gray ticket
				yield return BundleStorage.instance.WaitForGameObject(PREFAB_NAME, OnTicketLoaded, TICKET_PREFAB, this);

				//Tick Row
				if (currentTickCount % TICKS_PER_ROW == 0)
				{
					BundleStorage.GetGameObjectCallback OnTallyLoaded = (isSuccess, gameObject, request) =>
					{
						if (!isSuccess) { return; }

						currentTick = gameObject;
						currentTick.transform.SetParent(_tallyArea.transform, false);

						if (currentTickCount % TICKS_PER_ROW == 0)
						{
							foreach (Transform t in currentTick.transform)
							{
								t.gameObject.SetActive(false);
							}
						}
					};
					yield return BundleStorage.instance.WaitForGameObject(PREFAB_NAME, OnTallyLoaded, TALLY_PREFAB, this);
				}

				//orange ticks
				if (currentTick != null)
				{
					currentTick.transform.GetChild(currentTickCount % TICKS_PER_ROW).gameObject.SetActive( true );
					// The mark count advances only when a row exists.
					currentTickCount++;
				}

				//break just in case
				if (i >= _dailyTickets)
					break;

				//On Single Ticket Increments, check if we are one tick away from our total page count and if it is the last page, fire the flag after this tick is added
				if (_ticketArea.transform.childCount == TICKETS_PER_PAGE)
				{
					// The flag is set once the area holds a full page, or the leftover count on
					// the last page (53 tickets leaves 53 % 25 = 3), and carousel input is
					// accepted again after that.
					ticketsLoaded = true;
				}//on multiples of Page bounds, if the remainder equals the child count it's the last page and we've loaded all possible ticks 
				else if (_ticketArea.transform.childCount == _dailyTickets % TICKETS_PER_PAGE) //remainder of 4, tricket_count == 4
				{
					ticketsLoaded = true;
				}
			}
		}

		/// <summary>
		/// preload the spoken ticket audio button 
		/// </summary>
		void PreloadAudioButtons()
		{
			// Hides the loading indicator, then registers the no-tickets clip and the four shop
			// clips with the audio controller under fixed ids.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
			}
			else
			{
				// Each id is AUDIO_PREFIX plus the clip name, and each path is contentURL plus the
				// asset value; a missing key makes the dictionary indexer throw.
				SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject
				{
					m_uniqueId = AUDIO_PREFIX + NO_NEW_TICKETS_VO,
					m_pathToClip = contentURL + m_audioAssets[NO_NEW_TICKETS_VO],
					m_isPlayOnAwake = false,
					m_groupType = AudioGroupType.CONTENT_AUDIO,
					m_finishedPlayingCallback = ResetAndUnmute
				};
				// The no-tickets clip ends through ResetAndUnmute, which clears isCounting after
				// StartCounting returns early on zero daily tickets.
				UnityAudioPlayerController.instance.AddConfig(soundConfigParamObject);

				soundConfigParamObject = new SoundConfigParamObject
				{
					m_uniqueId = AUDIO_PREFIX + MY_AVATAR_VO,
					m_pathToClip = contentURL + m_audioAssets[MY_AVATAR_VO],
					m_isPlayOnAwake = false,
					m_groupType = AudioGroupType.CONTENT_AUDIO,
					m_finishedPlayingCallback = UnmuteCountBy
				};
				// The shop clips end through UnmuteCountBy.
				UnityAudioPlayerController.instance.AddConfig(soundConfigParamObject);

				soundConfigParamObject = new SoundConfigParamObject
				{
					m_uniqueId = AUDIO_PREFIX + MY_ROOM_VO,
					m_pathToClip = contentURL + m_audioAssets[MY_ROOM_VO],
					m_isPlayOnAwake = false,
					m_groupType = AudioGroupType.CONTENT_AUDIO,
					m_finishedPlayingCallback = UnmuteCountBy
				};
				UnityAudioPlayerController.instance.AddConfig(soundConfigParamObject);

				soundConfigParamObject = new SoundConfigParamObject
				{
					m_uniqueId = AUDIO_PREFIX + MY_AQUARIUM_VO,
					m_pathToClip = contentURL + m_audioAssets[MY_AQUARIUM_VO],
					m_isPlayOnAwake = false,
					m_groupType = AudioGroupType.CONTENT_AUDIO,
					m_finishedPlayingCallback = UnmuteCountBy
				};
				UnityAudioPlayerController.instance.AddConfig(soundConfigParamObject);

				soundConfigParamObject = new SoundConfigParamObject
				{
					m_uniqueId = AUDIO_PREFIX + MY_HAMSTER_VO,
					m_pathToClip = contentURL + m_audioAssets[MY_HAMSTER_VO],
					m_isPlayOnAwake = false,
					m_groupType = AudioGroupType.CONTENT_AUDIO,
					m_finishedPlayingCallback = UnmuteCountBy
				};
				UnityAudioPlayerController.instance.AddConfig(soundConfigParamObject);
			}
		}

		/// <summary>
		/// Speaks the total ticket count when the total label is held, using the total_ clips on
		/// the content channel.
		/// </summary>
		void OnTotalTicketsButtonHold()
		{
			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
			}
			else
			{
				// Ignored during a count, so the readout does not overlap the count-by audio.
				if (isCounting)
					return;

				// A total of zero plays the preloaded no-tickets clip.
				if (_totalTickets == 0)
				{
					UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + NO_NEW_TICKETS_VO);
				}
				else
				{
					//Stop the intro
					for (int soundIndex = 0; soundIndex < currentSoundConfigs.Count; ++soundIndex)
					{
						if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[soundIndex].m_uniqueId) != null)
						{
							UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[soundIndex].m_uniqueId);
							UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[soundIndex].m_uniqueId);
						}
					}
					currentSoundConfigs.Clear();


					// The playlist is built in order: the lead-in clip, the spoken number, then
					// the closing clip.
					List<SoundConfigParamObject> spokenTickets = new List<SoundConfigParamObject>();

					//"You Have..."
					SoundConfigParamObject youHave = new SoundConfigParamObject
					{
						m_pathToClip = contentURL + m_audioAssets[YOU_HAVE_VO],
						m_isPlayOnAwake = false,
						m_groupType = AudioGroupType.CONTENT_AUDIO
					};
					spokenTickets.Add(youHave);

					//#+
					spokenTickets.AddRange(GetTicketNumberParamObjects(_totalTickets, false));

					//"Tickets..."
					SoundConfigParamObject numberTickets = new SoundConfigParamObject
					{
						m_pathToClip = contentURL + m_audioAssets[TICKETS_VO],
						m_isPlayOnAwake = false,
						m_groupType = AudioGroupType.CONTENT_AUDIO
					};
					// For 2,345 the playlist is you_have, total_2, thousand, total_300, total_45,
					// tickets.
					spokenTickets.Add(numberTickets);

					//creating a playlist of spoken numbers
					currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(spokenTickets, OnPlaylistFinished));
				}
			}
		}

		/// <summary>
		/// Broadcasts a NativeBackButtonPressedSC message through Transmitter.
		/// </summary>
		void OnBackButtonClicked()
		{
			Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
		}
		#endregion

		#region Helper Methods

		/// <summary>
		/// Select the correct shop name to toggle based on whether or not the user created a boy or girl avatar by changing the name field in the prefab
		/// </summary>
		void SelectBoyOrGirlClothingShop()
		{
			// The link button starts under the boys' shop name; FEMALE renames it, MALE sets the
			// same name again, and any other value leaves it unchanged and logs.
			GameObject _avatarLinkButton    = transform.Find("Content/MainContainer/MainPageUI/RightSideRailUI/Links/ButtonWithParameters/BoysClothing").gameObject;

			//get the data, check its value and set the name accordingly
			if (UserDataManager.instance.GetChosenClothingStore() == ChosenClothingStore.MALE)
			{
				_avatarLinkButton.name = AVATAR_SHOP;
			}
			else if (UserDataManager.instance.GetChosenClothingStore() == ChosenClothingStore.FEMALE)
			{
				_avatarLinkButton.name = "GirlsClothing";
			}
			else
			{
				Debug.Log("Could not find user data!");
			}
		}

		/// <summary>
		/// Gets the ticket number's appropriate spoken audio button
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		List<SoundConfigParamObject> GetTicketNumberParamObjects(int number, bool isDaily = false, AudioGroupType audioChannel = AudioGroupType.CONTENT_AUDIO)
		{
			// Splits a number into clip configs: numbers up to 100 use one clip; numbers below
			// 1,000 use a hundreds clip plus the rest; numbers below a million use the thousands
			// part, the thousand clip and the rest.
			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				return null;
			}

			// Zero and negative numbers give an empty list, while a null asset map or a number of
			// a million or more gives null.
			if (number <= 0)
			{
				Debug.LogError("Negative numbers are not supported in My Tickets. Requested number: " + number);
				return new List<SoundConfigParamObject>();
			}

			// Numbers up to and including 100 use a single clip, such as daily_100 or total_7.
			if (number <= 100)
			{
				SoundConfigParamObject configParamObject = new SoundConfigParamObject
				{
					m_pathToClip = contentURL + m_audioAssets[(isDaily ? DAILY_VO : TOTAL_VO) + number.ToString()],
					m_isPlayOnAwake = false,
					m_groupType = audioChannel
				};
				return new List<SoundConfigParamObject> { configParamObject };
			}

			List<SoundConfigParamObject> toReturn = new List<SoundConfigParamObject>();

			//hundreds digit
			if (number < 1000)
			{
				// For example, 345 gives 3 * 100 = 300, so the key is the prefix plus 300, and 45
				// follows through the recursive call.
				int hundredsDivisor = number / 100 % 10;
				hundredsDivisor *= 100;

				SoundConfigParamObject configParamObject = new SoundConfigParamObject
				{
					m_pathToClip = contentURL + m_audioAssets[(isDaily ? DAILY_VO : TOTAL_VO) + hundredsDivisor.ToString()],
					m_isPlayOnAwake = false,
					m_groupType = audioChannel
				};
				toReturn.Add(configParamObject);

				//remainder < 100; recursive call
				if (number - hundredsDivisor > 0)
				{
					// Recursive calls pass isDaily but not audioChannel, so the clips for the
					// remainder use the default CONTENT_AUDIO channel.
					toReturn.AddRange(GetTicketNumberParamObjects(number - hundredsDivisor, isDaily));
				}
				return toReturn;
			}

			//thousands digit
			if (number < 1000000)
			{
				// For example, 2,345 gives 2, spoken through the recursive call, then the thousand
				// clip, then 345 through the hundreds branch.
				int thousandsDivisor = number / 1000;

				//multiple of 1000, recursive call the number
				toReturn.AddRange(GetTicketNumberParamObjects(thousandsDivisor, isDaily));

				SoundConfigParamObject configParamObject = new SoundConfigParamObject
				{
					m_pathToClip = contentURL + m_audioAssets[THOUSAND],
					m_isPlayOnAwake = false,
					m_groupType = audioChannel
				};
				toReturn.Add(configParamObject);

				number -= thousandsDivisor * 1000;

				if (number > 0)
				{
					//remainder < 1000; recursive call
					toReturn.AddRange(GetTicketNumberParamObjects(number, isDaily));
				}
				return toReturn;
			}

			Debug.LogError("No support for numbers over one million");
			return null;
		}

		/// <summary>
		/// Completion callback for the total readout playlist.
		/// </summary>
		void OnPlaylistFinished(bool success)
		{
			UnmuteCountBy(string.Empty);
		}

		/// <summary>
		/// Stops the given counting coroutine and clears the counting flag so the buttons accept input again
		/// </summary>
		void StopCoroutineAndReset(IEnumerator coroutine)
		{
			// Stops only the given count; a page fill started elsewhere keeps running.
			StopCoroutine(coroutine);

			isCounting = false;
		}

		/// <summary>
		/// Completion callback of the no-tickets clip; it clears isCounting so buttons and the
		/// readout respond again.
		/// </summary>
		void ResetAndUnmute(string soundUniqueID)
		{
			UnmuteCountBy(soundUniqueID);

			isCounting = false;
		}
		#endregion
	}
}
