/*
 * Shows a parent's news feed through a pool of reusable event rows filled from the
 * parent_get_news_feed_events endpoint. Start registers the scroll listener, creates the lists and
 * calls InitialLoad, which requests the first page and builds the pool; the callbacks copy events
 * into m_eventList and bind rows to them. m_isRequestingNewNewsFeed lets one request run at a
 * time: each request method sets it and each callback clears it. The dropdown, filled with
 * children's first names, re-requests the feed for one child or for all.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardNewsFeed : MonoBehaviour
	{
		private const string GET_FAMILY_ENDPOINT = "user_get_family_info";
		private const string GETNEWSFEEDEVENTS_ENDPOINT = "parent_get_news_feed_events";
		
		/// <summary>
		/// Both are floats: EVENT_NUMBER_PER_LOAD goes into the request payload and
		/// MAX_EVENT_NUMBER sets how many rows InitialLoad pools.
		/// </summary>
		private const float EVENT_NUMBER_PER_LOAD = 50;
		private const float MAX_EVENT_NUMBER = 50;

		[SerializeField] private Transform m_eventListRoot;
		[SerializeField] private ScrollRect m_scrollRect;
		[SerializeField] private RectTransform m_UIRoot;
		[SerializeField] private TMP_Dropdown m_filterDropDown;

		/// <summary>
		/// Row i shows m_eventList[i]; events beyond the row count are held but not shown.
		/// </summary>
		private List<ParentDashboardNewsFeedEventUI> m_eventUIList;
		private List<ParentDashBoardEvents> m_eventList;
		private List<ParentDashBoardChild> m_childList;
		readonly private string NEWSFEED_EVENT = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/Event_SharableNewsFeed_UI/Event_SharableNewsFeed_UI";

		readonly private string SHARE_POPUP = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/ShareButton_PopUp/ShareButton_PopUp";
		private bool m_isRequestingNewNewsFeed = false;

		private long m_currentMaxTimeStamp;
		private long m_currentMinTimeStamp;
		private int m_currentShowingMemberIndex = 0;

		private string m_currentStartIndex;
		private string m_currentEndIndex;

		private void Start()
		{
			m_scrollRect.onValueChanged.AddListener(onScrollRectValueChange);
			m_eventUIList = new List<ParentDashboardNewsFeedEventUI>();
			m_eventList = new List<ParentDashBoardEvents>();
			InitialLoad();
		}

		public void InitialLoad()
		{
			if(!m_isRequestingNewNewsFeed)
			{
				Dictionary<string, string> headers = new Dictionary<string, string>();
				string toAdd = "all";

				// Builds ["","",50,"all"]: the float 50 prints without a decimal point.
				string finalPayload = "[\"\",\"\"," + EVENT_NUMBER_PER_LOAD + ",\"" + toAdd + "\"]";
				headers.Add("arguments", finalPayload);

				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload>>(GETNEWSFEEDEVENTS_ENDPOINT, headers, OnInitialLoadCallback);
				m_isRequestingNewNewsFeed = true;
			}

			// The pool is built outside the guard, so each call adds MAX_EVENT_NUMBER inactive
			// rows under m_eventListRoot.
			for (int i = 0; i < MAX_EVENT_NUMBER; i++)
			{
				GameObject createdEvent = Instantiate(Resources.Load(NEWSFEED_EVENT)) as GameObject;
				createdEvent.transform.SetParent(m_eventListRoot);
				createdEvent.transform.localScale = Vector3.one;

				m_eventUIList.Add(createdEvent.GetComponent<ParentDashboardNewsFeedEventUI>());
				createdEvent.SetActive(false);
			}
		}

		protected void OnInitialLoadCallback(CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload> response)
		{
			for (int i = 0; i < response.m_payload.events.Length; i++)
			{
				m_eventList.Add(response.m_payload.events[i]);
			}
			if (m_eventList.Count > 0)
			{
				for (int i = 0; i < m_eventUIList.Count; i ++)
				{
					if (i < m_eventList.Count)
					{
						m_eventUIList[i].gameObject.SetActive(true);
						m_eventUIList[i].Init(m_eventList[i]);
						m_eventUIList[i].OnShareButtonClickedDelegent = OnShareButtonClicked;
					}
					else
					{
						m_eventUIList[i].gameObject.SetActive(false);
					}
					
				}
			}
			else
			{
				// An empty feed shows a placeholder in row 0, which therefore must exist; its
				// empty type hides the share button in ParentDashboardNewsFeedEventUI.Init.
				ParentDashBoardEvents newEvent = new ParentDashBoardEvents();
				newEvent.type = string.Empty;
				newEvent.stringToShow = "You don't have any activity yet";
				
				m_eventUIList[0].gameObject.SetActive(true);
				m_eventUIList[0].Init(newEvent);
				
				for (int i = 1; i < m_eventUIList.Count; i ++)
				{
					m_eventUIList[i].gameObject.SetActive(false);
				}
			}

			List<string> childrenNameList = new List<string>();
			// m_childList is rebuilt, while the names are appended to the dropdown's existing
			// options.
			m_childList = new List<ParentDashBoardChild>();
			for (int i = 0; i < response.m_payload.children.Length; i++)
			{
				childrenNameList.Add(response.m_payload.children[i].firstname);
				m_childList.Add(response.m_payload.children[i]);
			}
			m_filterDropDown.AddOptions(childrenNameList);

			m_isRequestingNewNewsFeed = false;
		}

		public void GetOlderNewsFeedEvents()
		{
			if(!m_isRequestingNewNewsFeed)
			{
				Dictionary<string, string> headers = new Dictionary<string, string>(); ;
				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload>>(GETNEWSFEEDEVENTS_ENDPOINT, headers, OnGetOlderNewsFeedEventsCallback);
				m_isRequestingNewNewsFeed = true;
			}
		}

		protected void OnGetOlderNewsFeedEventsCallback(CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload> response)
		{
			int startIndex = 0;
			if (m_eventList.Count > 0)
			{
				// Keeps the events from the first one older than the last held event: with a held
				// last unixtime of 100 and a response of 120, 100, 90, 80, startIndex is 2, so 90
				// and 80 are appended. If none is older, startIndex becomes the length and nothing
				// is added. No rows are rebound here.
				startIndex = Array.FindIndex(response.m_payload.events, x => x.unixtime < m_eventList[m_eventList.Count - 1].unixtime);
				if (startIndex < 0)
				{
					startIndex = response.m_payload.events.Length;
				}
			}

			for (int i = startIndex; i < response.m_payload.events.Length; i++)
			{
				m_eventList.Add(response.m_payload.events[i]);
			}
			m_isRequestingNewNewsFeed = false;
		}

		public void GetNewerNewsFeedEvents()
		{
			if(!m_isRequestingNewNewsFeed)
			{
				Dictionary<string, string> headers = new Dictionary<string, string>(); ;
				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload>>(GETNEWSFEEDEVENTS_ENDPOINT, headers, OnGetNewerNewsFeedEventsCallback);
				m_isRequestingNewNewsFeed = true;
			}
		}

		protected void OnGetNewerNewsFeedEventsCallback(CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload> response)
		{
			int startIndex = response.m_payload.events.Length - 1;
			if (m_eventList.Count > 0)
			{
				// Inserting each event at the front, from the last newer event down to index 0,
				// keeps the response order: with a held first unixtime of 100 and a response of
				// 130, 120, 100, the index is 1, so 120 and then 130 are inserted, giving 130,
				// 120, 100. With no newer event the index is -1 and nothing is inserted; an empty
				// list takes the whole response.
				startIndex = Array.FindLastIndex(response.m_payload.events, x => x.unixtime > m_eventList[0].unixtime);
			}

			for (int i = startIndex; i >= 0; i--)
			{
				m_eventList.Insert(0, response.m_payload.events[i]);
			}
			m_isRequestingNewNewsFeed = false;
		}

		public void onScrollRectValueChange(Vector2 position)
		{
			if(m_scrollRect.velocity.y > 0) //up
			{

			}
			else if (m_scrollRect.velocity.y < 0) // down 
			{
				
			}
		}

		public void OnShareButtonClicked(ParentDashBoardEvents eventClicked)
		{
			// The popup is created from Resources under m_UIRoot at the local origin and unit
			// scale, then shown for the clicked event.
			GameObject createdEvent = Instantiate(Resources.Load(SHARE_POPUP)) as GameObject;
			createdEvent.transform.SetParent(m_UIRoot);
			createdEvent.transform.localScale = Vector3.one;
			createdEvent.transform.localPosition = Vector3.zero;
			createdEvent.GetComponent<ParentDashboardNewsFeedSharePopup>().ShowSharePopup(eventClicked);
		}

		public void OnFilterChanged (int index)
		{
			if (!m_isRequestingNewNewsFeed)
			{
				Dictionary<string, string> headers = new Dictionary<string, string>();
				// Reselecting the current option sends nothing; a change made while a request is
				// running is dropped without updating m_currentShowingMemberIndex.
				if (index != m_currentShowingMemberIndex)
				{
					m_currentShowingMemberIndex = index;
					
					string filterId;

					// Option 0 means all children and option i maps to m_childList[i - 1], so
					// exactly one option must come before the children's names.
					if(index != 0)
					{
						filterId = m_childList[index - 1].member_id.ToString();
					}
					else
					{
						filterId = "all";
					}
					string finalPayload = "[\"\",\"\"," + EVENT_NUMBER_PER_LOAD + ",\"" + filterId + "\"]";
					headers.Add("arguments", finalPayload);
						
					WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload>>(GETNEWSFEEDEVENTS_ENDPOINT, headers, OnFilterChangedCallback);

					m_isRequestingNewNewsFeed = true;
				}
			}
		}

		protected void OnFilterChangedCallback(CYDAVIKWebServicesResponse<ParentDashboardNewsFeedPayload> response)
		{
			// Replaces the held events rather than merging them, then rebinds rows as the initial
			// load does, with its own placeholder text.
			m_eventList.Clear();
			for (int i = 0; i < response.m_payload.events.Length; i++)
			{
				m_eventList.Add(response.m_payload.events[i]);
			}
			if (m_eventList.Count > 0)
			{
				for (int i = 0; i < m_eventUIList.Count; i ++)
				{
					if (i < m_eventList.Count)
					{
						m_eventUIList[i].gameObject.SetActive(true);
						m_eventUIList[i].Init(m_eventList[i]);
						m_eventUIList[i].OnShareButtonClickedDelegent = OnShareButtonClicked;
					}
					else
					{
						m_eventUIList[i].gameObject.SetActive(false);
					}
					
				}
			}
			else
			{
				ParentDashBoardEvents newEvent = new ParentDashBoardEvents();
				newEvent.type = string.Empty;
				newEvent.stringToShow = "No Activity Completed";
				
				m_eventUIList[0].gameObject.SetActive(true);
				m_eventUIList[0].Init(newEvent);
				
				for (int i = 1; i < m_eventUIList.Count; i ++)
				{
					m_eventUIList[i].gameObject.SetActive(false);
				}
			}
			m_isRequestingNewNewsFeed = false;
		}
	}
}
