/*
 * Manages the tool and color controls of a drawing screen. A static factory loads a tablet or
 * phone prefab and renames it so that the static Find can locate it later by name. On Start the
 * component subscribes to the color picker's events and hides its highlight frames and blockers.
 * Colors arrive from preset swatches, a palette button and a black-and-white button. Each path
 * switches its own highlight frame on and the others off, then asks the picker to open a panel or
 * update its color. A color the picker reports is kept in currentColor and sent as a SelectColorIC
 * command through Facade, while HighlightColor lets other code move the preset highlight to match
 * a given color.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
	public class ToolSet : MonoBehaviour
	{
		/// <summary>
		/// Prefab and container names are the same string for each device type; Create renames the
		/// instance to the container name, which is the name Find searches for.
		/// </summary>
		private const string PREFAB_NAME_TABLET = "ToolSetTablet";
		private const string PREFAB_NAME_PHONE = "ToolSetPhone";
		private const string CONTAINER_NAME_TABLET = "ToolSetTablet";
		private const string CONTAINER_NAME_PHONE = "ToolSetPhone";
		/// <summary>
		/// Seconds QueuePlayVo waits after a preset is touched before its voiceover plays.
		/// </summary>
		private const float TAP_AND_HOLD_DURATION = 0.5f;

		[SerializeField]
		private NavigationSwipableScrollList m_toolNavigationList;
		public NavigationSwipableScrollList toolNavigationList
		{
			get{ return m_toolNavigationList;}
			set{ m_toolNavigationList = value;}
		}
		[SerializeField]
		private NavigationSwipableScrollList m_colorModeNavigationList;
		public NavigationSwipableScrollList colorModeNavigationList
		{
			get{ return m_colorModeNavigationList;}
			set{ m_colorModeNavigationList = value;}
		}

		[SerializeField]
		private RectTransform m_toolContainerIcon;
		public RectTransform toolContainerIcon
		{
			get{ return m_toolContainerIcon;}
			set{ m_toolContainerIcon = value;}
		}

		[SerializeField]
		private Button m_undoButton;
		public Button undoButton
		{
			get{ return m_undoButton;}
			set{ m_undoButton = value;}
		}

		[SerializeField]
		private Button m_clearButton;
		public Button clearButton
		{
			get{ return m_clearButton;}
			set{ m_clearButton = value;}
		}

		[SerializeField]
		private Button m_doneButton;
		public Button doneButton
		{
			get{ return m_doneButton;}
			set{ m_doneButton = value;}
		}

		[SerializeField]
		private GameObject[] m_colorPresets;

		[SerializeField]
		private GameObject[] m_colorPresetFrames;

		[SerializeField]
		private ColorPicker m_colorPicker;

		[SerializeField]
		private Button m_buttonPallete;

		[SerializeField]
		private Button m_buttonBW;

		[SerializeField]
		private GameObject m_frameSelectedToolContainer;

		[SerializeField]
		private GameObject m_buttonPalleteFrame;

		[SerializeField]
		private GameObject m_buttonBWFrame;

		[SerializeField]
		private GameObject m_toolNavigationBlocker;

		[SerializeField]
		private GameObject m_coloringModeBlocker;

		[SerializeField]
		private GameObject m_noColoringMode;

		[SerializeField]
		private IconAnimatorMaterialAnimator m_animColorFilling;
		public IconAnimatorMaterialAnimator animColorFilling 
		{ get{ return m_animColorFilling; }
			set{ m_animColorFilling = value; }
		}

		[SerializeField]
		private IconAnimatorBucketRotator m_animBucketRotating;
		public IconAnimatorBucketRotator animBucketRotating 
		{ get{ return m_animBucketRotating; }
			set{ m_animBucketRotating = value; }
		}

		[SerializeField]
		private IconAnimatorMaterialAnimator m_animFreeColoring;
		public IconAnimatorMaterialAnimator animFreeColoring 
		{ get{ return m_animFreeColoring; }
		set{ m_animFreeColoring = value; }
		}

		[SerializeField]
		private IconAnimatorPencilMover m_animPencilFreeColoring;
		public IconAnimatorPencilMover animPencilFreeColoring 
		{ get{ return m_animPencilFreeColoring; }
		set{ m_animPencilFreeColoring = value; }
		}

		[SerializeField]
		private IconAnimatorMaterialAnimator m_animMaskedColoring;
		public IconAnimatorMaterialAnimator animMaskedColoring 
		{ get{ return m_animMaskedColoring; }
		set{ m_animMaskedColoring = value; }
		}

		[SerializeField]
		private IconAnimatorPencilMover m_animPencilMaskedColoring;
		public IconAnimatorPencilMover animPencilMaskedColoring 
		{ get{ return m_animPencilMaskedColoring; }
		set{ m_animPencilMaskedColoring = value; }
		}

		[SerializeField]
		private IconAnimatorMaterialAnimator m_animUndoButton;
		public IconAnimatorMaterialAnimator animUndoButton
		{ get{ return m_animUndoButton; }
		set{ m_animUndoButton = value; }
		}
		[SerializeField]
		private IconAnimatorBinLidRotator m_animClearButton;
		public IconAnimatorBinLidRotator animClearButton
		{ get{ return m_animClearButton; }
		set{ m_animClearButton = value; }
		}

		/// <summary>
		/// Written only by OnPickColor; preset clicks and HighlightColor leave it unchanged.
		/// </summary>
		private Color m_currentColor;
		public Color currentColor{ get{ return m_currentColor; } }
		/// <summary>
		/// Both indices are read live from the navigation lists, so they always reflect the lists'
		/// current selection rather than a value stored here.
		/// </summary>
		public int indexItemToolGroup { get{ return m_toolNavigationList.itemSelectedIndex; } }
		public int indexItemColorMode	 { get{ return m_colorModeNavigationList.itemSelectedIndex; } }

		public GameObject coloringModeBlocker {
			get { return m_coloringModeBlocker; }
			set { m_coloringModeBlocker = value; }
		}

		public GameObject toolNavigationBlocker {
			get { return m_toolNavigationBlocker; }
			set { m_toolNavigationBlocker = value; }
		}

		public GameObject noColoringMode {
			get { return m_noColoringMode; }
			set { m_noColoringMode = value; }
		}

		public GameObject frameSelectedToolContainer {
			get { return m_frameSelectedToolContainer; }
			set { m_frameSelectedToolContainer = value; }
		}

		[SerializeField]
		private Image m_textModeImage;
		public Image TextModeImage
		{
			get { return m_textModeImage; }
			set { m_textModeImage = value; }
		}

		[SerializeField]
		private GameObject m_leftArrowDrawingMode;
		public GameObject leftArrowDrawingMode {
			get { return m_leftArrowDrawingMode; }
			set { m_leftArrowDrawingMode = value; }
		}

		[SerializeField]
		private GameObject m_rightArrowDrawingMode;
		public GameObject rightArrowDrawingMode {
			get { return m_rightArrowDrawingMode; }
			set { m_rightArrowDrawingMode = value; }
		}

		[SerializeField]
		private GameObject m_leftArrowToolNavigation;
		public GameObject leftArrowToolNavigation {
			get { return m_leftArrowToolNavigation; }
			set { m_leftArrowToolNavigation = value; }
		}

		[SerializeField]
		private GameObject m_rightArrowToolNavigation;
		public GameObject rightArrowToolNavigation {
			get { return m_rightArrowToolNavigation; }
			set { m_rightArrowToolNavigation = value; }
		}

		/// <summary>
		/// Loads the tablet or phone prefab from Resources, chosen by device type, and returns the
		/// ToolSet on the instance.
		/// </summary>
		public static ToolSet Create(Transform parent)
		{
			// Tablet names are the default; only a PHONE device type switches both names to the
			// phone ones.
			string prefabName = PREFAB_NAME_TABLET;
			string containerName = CONTAINER_NAME_TABLET;

			if (QualityManager.GetDeviceType () == HandheldType.PHONE) 
			{
				prefabName = PREFAB_NAME_PHONE;
				containerName = CONTAINER_NAME_PHONE;
			}

			// Unity names an instantiated copy with a "(Clone)" suffix, so it is renamed here for
			// Find to match it. SetParent with false keeps the prefab's local layout instead of
			// its world position. The result is null if the prefab carries no ToolSet.
			GameObject container =  Instantiate (Resources.Load(prefabName)) as GameObject;
			container.name = containerName;
			container.transform.SetParent (parent, false);
			var toolset = container.GetComponent<ToolSet> ();
			return toolset;
		}

		/// <summary>
		/// Searches by the container name for the current device type, so it finds only an instance
		/// made by Create. GameObject.Find skips inactive objects, and the method returns null when
		/// nothing matches.
		/// </summary>
		public static ToolSet Find()
		{
			string containerName = CONTAINER_NAME_TABLET;

			if (QualityManager.GetDeviceType () == HandheldType.PHONE) 
			{
				containerName = CONTAINER_NAME_PHONE;
			}

			GameObject container = GameObject.Find (containerName);
			ToolSet toolset = null;
			if (container != null)
			{
				toolset = container.GetComponent<ToolSet>();
			}

			return toolset;
		}
		void Start()
		{
			// Hooks the picker's four events to this component's handlers; the picker decides when
			// each one fires.
			m_colorPicker.PickColor += OnPickColor;
			m_colorPicker.ChangeHue += OnChangeHue;
			m_colorPicker.Open += OnColorPickerOpen;
			m_colorPicker.Close += OnColorPickerClose;

			// Starts with both button frames, both blockers, the no-coloring object and the
			// tool-container frame hidden; preset frames keep whatever state the prefab gives
			// them.
			m_buttonPalleteFrame.SetActive(false);
			m_buttonBWFrame.SetActive(false);
			m_coloringModeBlocker.SetActive(false);
			m_toolNavigationBlocker.SetActive(false);
			m_noColoringMode.SetActive(false);
			m_frameSelectedToolContainer.SetActive(false);
		}

		void OnColorPickerOpen()
		{
			// Opening only activates the picker object; closing goes through the picker's
			// ClosePanel instead of being deactivated here.
			m_colorPicker.gameObject.SetActive (true);
		}

		void OnColorPickerClose()
		{
			m_colorPicker.ClosePanel ();
		}

		private void OnPickColor(Color color)
		{
			// Keeps the color for currentColor, then hands it to the rest of the app as a
			// SelectColorIC command run through Facade.
			m_currentColor = color;
			Facade.instance.Run(new SelectColorIC(0, color));
		}

		void OnChangeHue(Color color)
		{
			// Moves the highlight to the palette button only while the picker is in the
			// PALETTE_COLOR state and that frame is still off, so repeated hue changes do not redo
			// the frame switch.
			if (m_colorPicker.currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR && !m_buttonPalleteFrame.activeSelf) { 
				SetFramePalette ();
			}
		}

		/// <summary>
		/// Relies on m_colorPresetFrames lining up index for index with m_colorPresets. An index
		/// outside the array, such as -1, leaves every preset frame off. The palette and
		/// black-and-white frames are always turned off here, so a preset highlight excludes them.
		/// </summary>
		private void SetCurrentColorFrame(int index)
		{
			for (var i = 0; i < m_colorPresetFrames.Length; i++) {
				if (index == i) {
					m_colorPresetFrames [i].SetActive (true);
				} else {
					m_colorPresetFrames [i].SetActive (false);
				}
			}

			m_buttonPalleteFrame.SetActive (false);
			m_buttonBWFrame.SetActive (false);
		}

		/// <summary>
		/// Palette highlight on; the black-and-white frame and every preset frame go off.
		/// </summary>
		private void SetFramePalette()
		{
			m_buttonPalleteFrame.SetActive (true);
			m_buttonBWFrame.SetActive (false);

			foreach (GameObject frame in m_colorPresetFrames) {
				frame.SetActive (false);
			}
		}

		/// <summary>
		/// Black-and-white highlight on; the palette frame and every preset frame go off.
		/// </summary>
		private void SetFrameBW()
		{
			m_buttonPalleteFrame.SetActive (false);
			m_buttonBWFrame.SetActive (true);

			foreach (GameObject frame in m_colorPresetFrames) {
				frame.SetActive (false);
			}
		}

		/// <summary>
		/// Compares each preset's Image color with color. With presets red, blue and green and
		/// color blue, index 0 turns its frame off. Index 1 calls SetCurrentColorFrame(1), which
		/// turns frame 1 on and the button frames off. Index 2 turns its frame off. If nothing
		/// matches, all preset frames go off but the button frames keep their state. Needs at least
		/// as many frames as presets.
		/// </summary>
		public void HighlightColor(Color color)
		{
			for (var i = 0; i < m_colorPresets.Length; i++) {
				Color currColor = m_colorPresets [i].GetComponent<Image> ().color;
				if (color == currColor) {
					SetCurrentColorFrame (i);
				}
				else
				{
					m_colorPresetFrames [i].SetActive (false);
				}
			}
		}

		/// <summary>
		/// The highlight switches before the picker's color panel opens; sender is not read.
		/// </summary>
		public void OnPalleteColorClick(GameObject sender)
		{
			SetFramePalette ();
			m_colorPicker.OpenColorPickPanel ();
		}

		public void OnPalleteBlackWhiteClick(GameObject sender)
		{
			SetFrameBW ();
			m_colorPicker.OpenBlackWhitePickPanel ();
		}

		/// <summary>
		/// Only presets with a ColorSoundInfo component schedule a voiceover. The coroutine runs on
		/// that component, so Unity stops it if that object is disabled or destroyed before the
		/// delay ends.
		/// </summary>
		public void OnColorPresetTouchDown(GameObject sender)
		{
			ColorSoundInfo soundInfo = sender.GetComponent<ColorSoundInfo> ();
			if (soundInfo != null)
			{
				IEnumerator methodToRun = QueuePlayVo(soundInfo);
				soundInfo.StartCoroutine(methodToRun);
			}
		}

		IEnumerator QueuePlayVo(ColorSoundInfo soundInfo)
		{
			yield return new WaitForSeconds(TAP_AND_HOLD_DURATION);
			soundInfo.PlayVoiceover ();
		}

		public void OnColorPresetClick(GameObject sender)
		{
			// sender must be one of m_colorPresets; otherwise IndexOf returns -1 and the array
			// access throws. The preset's Image color is what goes to the picker, and the matching
			// frame is highlighted afterwards.
			int index = Array.IndexOf (m_colorPresets, sender);
			Color color = m_colorPresets [index].GetComponent<Image> ().color;
			m_colorPicker.UpdateSingleColor (color);
			SetCurrentColorFrame (index);
		}
	}

	/// <summary>
	/// Unity's event system sends a drag to the nearest object in the hierarchy that has an
	/// IDragHandler. This empty handler therefore takes drags that start on its object and keeps
	/// them from reaching handlers on its parents.
	/// </summary>
	public class BlockerDragController : MonoBehaviour, IDragHandler
	{
		public void OnDrag(PointerEventData eventData)
		{
		}
	}
}
