/*
 * Configure rebinds the tab to new data and clears its lists and event subscribers, so listeners
 * must subscribe after it. Names and keys come from the category data first, then the navigation
 * node, and otherwise an empty string. The rollover coroutine handle is the flag shared by the
 * pointer handlers and the button's click.
 */
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.V1.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// A category tab of the subject page (the spawned prefab the builder fills from a navigation
	/// node), holding its subcategories and activities. As with SubjectPageSubCategory, pointer down
	/// starts a delayed sound and the click only counts while that delay is still pending.
	/// </summary>
	public class SubjectPageCategory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField, global::Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector]
		private TMPro.TextMeshProUGUI m_categoryText;

		[SerializeField]
		private Image m_categoryIcon;

		[SerializeField]
		private Button m_categoryButton;

		/// <summary>
		/// Hold time in seconds after which a press plays the sound and no longer counts as a tap.
		/// </summary>
		private static readonly float MAX_TAP_DURATION = .5f;

		private NavigationNode m_navigationNode;
		private SubjectPageCategoryData m_categoryData;
		private Coroutine m_rolloverCoroutine;

		public bool selected;

		public string PageID { get; private set; }

		public List<ActivityButton> Activities { get; private set; }

		public List<SubjectPageSubCategory> SubCategories { get; private set; }

		public bool HasSubcategories
		{
			get { return SubCategories != null && SubCategories.Count > 0; }
		}

		public SubjectPageSubCategory FirstSubcategory
		{
			// Null when there are no subcategories.
			get { return HasSubcategories ? SubCategories[0] : null; }
		}

		public string CategoryName
		{
			get { return m_categoryData != null ? m_categoryData.m_label : (m_navigationNode != null ? m_navigationNode.m_label : string.Empty); }
		}

		public string AnalyticsID
		{
			// Only the category data holds analytics keys; without it, this is empty.
			get { return m_categoryData != null ? m_categoryData.m_analyticsKeys : string.Empty; }
		}

		public string APIKey
		{
			get { return m_categoryData != null ? m_categoryData.m_apiKeys : (m_navigationNode != null ? m_navigationNode.m_key : string.Empty); }
		}

		public event Action<SubjectPageCategory> CategoryClicked;
		public event Action<SubjectPageCategory> CategoryPlaySound;

		private void Awake()
		{
			if (m_categoryButton != null)
			{
				m_categoryButton.onClick.AddListener(OnCategoryButtonClicked);
			}
			// The lists are made here, so Configure and the Add methods need Awake to have run
			// first.
			Activities = new List<ActivityButton>();
			SubCategories = new List<SubjectPageSubCategory>();
		}

		private void OnDestroy()
		{
			if (m_categoryButton != null)
			{
				m_categoryButton.onClick.RemoveListener(OnCategoryButtonClicked);
			}
		}

		/// <summary>
		/// A spawned category is reused from the pool, so its lists, listeners and selection are reset here.
		/// </summary>
		public void Configure(NavigationNode navigationNode, SubjectPageCategoryData categoryData, Language language)
		{
			m_navigationNode = navigationNode;
			m_categoryData = categoryData;
			// Drops the subscribers from the previous use, so a reused tab does not notify old
			// listeners.
			CategoryClicked = null;
			CategoryPlaySound = null;
			Activities.Clear();
			SubCategories.Clear();

			if (navigationNode != null)
			{
				// A null node leaves PageID at its previous value.
				PageID = navigationNode.m_pageId;
			}
			if (m_categoryText != null)
			{
				m_categoryText.text = CategoryName;
				var textToTranslate = m_categoryText.GetComponent<TextToTranslate_SubjectPages>();
				if (textToTranslate != null)
				{
					textToTranslate.RefreshDumpKeyAndTranslate();
				}
			}
			// Each configure starts the tab deselected, which also swaps in the deselected icon.
			SelectCategory(false);
		}

		/// <summary>
		/// Swaps the icon to the selected or deselected sprite named in the category data.
		/// </summary>
		public void SelectCategory(bool select)
		{
			selected = select;
			if (m_categoryIcon != null && m_categoryData != null && SpriteStorage.Instance != null)
			{
				// The sprite key comes from the data; if no sprite is found, the current icon
				// stays.
				Sprite icon = SpriteStorage.Instance[select ? m_categoryData.m_selectedIcon : m_categoryData.m_deselectedIcon];
				if (icon != null)
				{
					m_categoryIcon.sprite = icon;
				}
			}
		}

		public void AddSubcategory(SubjectPageSubCategory subcategory)
		{
			SubCategories.Add(subcategory);
		}

		public void AddActivity(ActivityButton button)
		{
			Activities.Add(button);
		}

		public void ShowSubcategories()
		{
			SetSubcategoriesActive(true);
		}

		public void HideSubcategories()
		{
			SetSubcategoriesActive(false);
		}

		private void SetSubcategoriesActive(bool active)
		{
			for (int i = 0; i < SubCategories.Count; i++)
			{
				if (SubCategories[i] != null)
				{
					SubCategories[i].gameObject.SetActive(active);
				}
			}
		}

		private void OnCategoryButtonClicked()
		{
			// Lifting within 0.5 s stops the coroutine but leaves the handle set, so the click
			// that follows counts. After 0.5 s, the coroutine clears the handle itself, so a long
			// hold's click is ignored.
			if (m_rolloverCoroutine == null)
				return;

			if (CategoryClicked != null)
			{
				CategoryClicked(this);
			}
		}

		private System.Collections.IEnumerator PlayRollOverAudio()
		{
			yield return new WaitForSeconds(MAX_TAP_DURATION);
			if (CategoryPlaySound != null)
			{
				CategoryPlaySound(this);
			}

			// This is the only place the handle is cleared.
			m_rolloverCoroutine = null;
		}

		private void StopRollOverAudioRoutine()
		{
			if (m_rolloverCoroutine != null)
			{
				// The handle is not cleared here, which keeps the click that follows pointer up
				// valid.
				StopCoroutine(m_rolloverCoroutine);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}
	}
}
