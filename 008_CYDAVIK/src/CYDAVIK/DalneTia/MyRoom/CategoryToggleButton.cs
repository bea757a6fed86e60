/*
 * Makes a clickable category tab that shows either its "Selected" or its "NotSelected" child and
 * acts like a radio button within its group. A click selects the tab, plays the category's sound
 * and reports the category through OnCategoryClick. It then raises the static OnToggleSelected
 * event, which every live button hears, and each button that is on and shares the groupId turns
 * itself off. The child objects are found in Start, so SetSelected must not run before Start.
 */
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.UnityAudio.V1;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class CategoryToggleButton : MonoBehaviour, IPointerClickHandler
	{
		public MModel.MCategoryTypes CategoryType;

		public Action<MModel.MCategoryTypes> OnCategoryClick;

		private const string NOT_SELECTED_OBJ = "NotSelected";
		private const string SELECTED_OBJ = "Selected";

		private GameObject selectedObj;
		private GameObject notSelectedObj;

		/// <summary>
		/// Because the event is static, one subscriber list spans all instances, and OnDestroy
		/// unsubscribes so that destroyed buttons are not called.
		/// </summary>
		public static event Action<int, CategoryToggleButton> OnToggleSelected;
		public bool isOn = false;
		public int groupId;

		protected void Start()
		{
			selectedObj = transform.Find(SELECTED_OBJ).gameObject;
			notSelectedObj = transform.Find(NOT_SELECTED_OBJ).gameObject;
			OnToggleSelected += OnToggleValueChanged;

			UpdateSelected(isOn);
		}

		protected void OnDestroy()
		{
			OnToggleSelected -= OnToggleValueChanged;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!InputManager.Instance.CanButtonBeClicked())
				return;

			UpdateSelected(true);

			string audioId = MyRoomManager.Instance.model.categories[CategoryType].audioId;
			UnityAudioPlayerController.instance.PlaySoundById(audioId, null, null, false);

			if (OnCategoryClick != null)
				OnCategoryClick(CategoryType);

			if((OnToggleSelected != null))
				OnToggleSelected(groupId, this);
		}

		void OnToggleValueChanged(int groupId, CategoryToggleButton toggleButton)
		{
			if (this.groupId == groupId && toggleButton != this && isOn == true)
			{
				UpdateSelected(false);
			}
		}

		void UpdateSelected(bool isSelected)
		{
			isOn = isSelected;

			if (isOn)
			{
				selectedObj.SetActive(true);
				notSelectedObj.SetActive(false);
			}
			else
			{
				selectedObj.SetActive(false);
				notSelectedObj.SetActive(true);
			}
		}

		public void SetSelected()
		{
			UpdateSelected(true);
		}
	}
}
