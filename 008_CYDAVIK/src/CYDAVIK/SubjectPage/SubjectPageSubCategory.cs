/*
 * A tappable subcategory tab on a subject page. Configure binds it to a navigation node and
 * subcategory data, sets and retranslates its label, and resets it to the deselected look. Pointer
 * down starts a half-second timer. A release before it ends leaves the timer reference set, so the
 * Button's click raises SubcategoryClicked and selects the tab. Holding past it raises
 * SubcategoryPlaySound and clears the reference, so the click that follows is ignored. Activity
 * buttons of the subcategory are collected in Activities.
 */
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.V1.Input;
using CYDAVIK.Core.V1.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.SubjectPage
{
	public class SubjectPageSubCategory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField, global::Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector]
		private TMPro.TextMeshProUGUI m_categoryText;

		[SerializeField]
		private Image m_categoryTextImage;

		[SerializeField]
		private Button m_categoryButton;

		/// <summary>
		/// Both colours are the same blue; the deselected one has alpha 180 of 255, about 70%
		/// opacity.
		/// </summary>
		private static readonly Color SelectColor = new Color32(0x01, 0x7b, 0xfc, 0xff);

		private static readonly Color DeselectedColor = new Color32(0x01, 0x7b, 0xfc, 180);

		/// <summary>
		/// Press length in seconds that separates a tap from a hold.
		/// </summary>
		private static readonly float MAX_TAP_DURATION = .5f;

		private NavigationNode m_navigationNode;
		private SubjectPageSubcategoryData m_subcategoryData;
		private bool m_selected;

		/// <summary>
		/// Set on pointer down and cleared only when the hold timer completes; stopping it on
		/// pointer up or exit leaves the reference set.
		/// </summary>
		private Coroutine m_rolloverCoroutine;

		public string PageID
		{ 
			get; 
			private set;
		}

		public List<ActivityButton> Activities
		{
			get;
			private set;
		}

		public NavigationNode NavigationNode
		{
			get { return m_navigationNode; }
		}

		public string SubcategoryName
		{
			get { return m_subcategoryData != null ? m_subcategoryData.m_label : string.Empty; }
		}

		public string AnalyticsID
		{
			get { return m_subcategoryData != null ? m_subcategoryData.m_analyticsKeys : string.Empty; }
		}

		public event Action<SubjectPageSubCategory> SubcategoryClicked;
		public event Action<SubjectPageSubCategory> SubcategoryPlaySound;

		public bool Selected
		{
			get { return m_selected; }
		}

		public string APIKey
		{
			get { return m_subcategoryData != null ? m_subcategoryData.m_apiKeys : string.Empty; }
		}

		private void Awake()
		{
			if (m_categoryText == null)
			{
				Debug.LogError ("Category text field reference not set! GameObject: " + name);
			}

			if (m_categoryButton != null)
			{
				m_categoryButton.onClick.AddListener (OnSubcategoryButtonClicked);
			}
			else
			{
				Debug.LogError ("Category button reference not set! GameObject: " + name);
			}

			// Created in Awake; before that, AddActivity adds nothing.
			Activities = new List<ActivityButton> ();
		}

		private void OnDestroy ()
		{
			if (m_categoryButton != null)
			{
				m_categoryButton.onClick.RemoveListener (OnSubcategoryButtonClicked);
			}
		}

		public void Configure (NavigationNode navigationNode, SubjectPageSubcategoryData subcatgoryData, Language language, MarketLocation market)
		{
			// If either argument is null, the previous binding is kept, but the tab is still
			// deselected below.
			if (navigationNode != null && subcatgoryData != null)
			{
				m_navigationNode = navigationNode;
				m_subcategoryData = subcatgoryData;

				m_categoryText.text = subcatgoryData.m_label;

				{
					// The label is set first, so the translation component refreshes from the new
					// text.
					var textToTranslate = m_categoryText.GetComponent<TextToTranslate_SubjectPages>();
					if (textToTranslate != null)
					{
						textToTranslate.RefreshDumpKeyAndTranslate ();
					}
				}

				PageID = navigationNode.m_pageId;
			}

			SelectSubcategory (false);
		}

		public void SelectSubcategory (bool select = true)
		{
			if (m_categoryText != null)
			{
				m_categoryText.color = select ? SelectColor : DeselectedColor;
			}

			if (m_categoryTextImage != null)
			{
				m_categoryTextImage.color = select ? SelectColor : DeselectedColor;
			}

			m_selected = select;
		}

		public bool IsSubcategory (string apiKey)
		{
			// Reads the subcategory data directly, so Configure must already have bound it.
			return m_subcategoryData.m_apiKeys == apiKey;
		}

		public void AddActivity (ActivityButton button)
		{
			if (Activities != null)
			{
				Activities.Add (button);
			}
		}

		private void OnSubcategoryButtonClicked ()
		{
			// Null means no press has started or the press outlasted MAX_TAP_DURATION, so the
			// click is ignored.
			if (m_rolloverCoroutine == null)
				return;

			if (SubcategoryClicked != null)
			{
				SubcategoryClicked (this);
			}

			SelectSubcategory (true);
		}

		private System.Collections.IEnumerator PlayRollOverAudio()
		{
			yield return new WaitForSeconds (MAX_TAP_DURATION);
			if (SubcategoryPlaySound != null)
			{
				SubcategoryPlaySound (this);
			}

			// Clearing the reference here is what blocks the click after a long press.
			m_rolloverCoroutine = null;
		}

		private void StopRollOverAudioRoutine ()
		{
			if (m_rolloverCoroutine != null)
			{
				StopCoroutine (m_rolloverCoroutine);
			}
		}

		public void OnPointerDown (PointerEventData eventData)
		{
			m_rolloverCoroutine = StartCoroutine (PlayRollOverAudio ());
		}

		public void OnPointerUp (PointerEventData eventData)
		{
			StopRollOverAudioRoutine ();
		}

		public void OnPointerExit (PointerEventData eventData)
		{
			StopRollOverAudioRoutine ();
		}
	}
}
