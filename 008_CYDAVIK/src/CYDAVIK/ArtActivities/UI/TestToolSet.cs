/*
 * Drives the drawing tool bar: preset colour swatches, a palette button and a black-and-white
 * button, each paired with a highlight frame, plus the colour picker that choices are forwarded
 * to. Start subscribes to the two mode buttons and to the picker's PickColor, ChangeHue, Open and
 * Close events, then hides every frame. Choosing a preset, the palette or black-and-white turns on
 * that one frame and turns off all the others. Colours reported back by the picker are stored in
 * m_currentColor. Create and Find both use one shared object name, so Find locates the panel that
 * Create builds.
 */
using System;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.ArtActivities.UI {

    public class TestToolSet : MonoBehaviour {

        [SerializeField]
        private Button m_UndoButton;

        [SerializeField]
        private Button m_ClearButton;

        [SerializeField]
        private Button m_DoneButton;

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
        private GameObject m_buttonPalleteFrame;

        [SerializeField]
        private GameObject m_buttonBWFrame;

        /// <summary>
        /// Last colour reported by the picker, from either a click or a hue change; only
        /// OnPickColor and OnChangeHue set it.
        /// </summary>
        private Color m_currentColor;

        public Button UndoButton { get { return m_UndoButton; } set { m_UndoButton = value; } }

        public Button ClearButton { get { return m_ClearButton; } set { m_ClearButton = value; } }

        public Button doneButton { get { return m_DoneButton; } set { m_DoneButton = value; } }

        /// <summary>
        /// The prefab and its container use the same name, so the object built by Create is the one
        /// that Find looks up by name.
        /// </summary>
        private const string PREFAB_NAME = "ToolSet";

        private const string CONTAINER_NAME = "ToolSet";

        public static TestToolSet Create(Transform parent) {
            var pfToolSet = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            // Renaming removes the "(Clone)" suffix that Instantiate adds, so GameObject.Find can
            // match the object on CONTAINER_NAME.
            pfToolSet.name = CONTAINER_NAME;

            // Passing false keeps the prefab's local layout under parent instead of preserving its
            // world position.
            pfToolSet.transform.SetParent(parent, false);
            // The prefab's own TestToolSet carries the serialized fields; a component is only
            // added when the prefab has none.
            TestToolSet toolSet = pfToolSet.GetComponent<TestToolSet>();
            if (toolSet == null) {
                toolSet = pfToolSet.AddComponent<TestToolSet>();
            }

            return toolSet;
        }

        /// <summary>
        /// GameObject.Find searches active objects by name only. This returns null when no active
        /// "ToolSet" object exists or when that object has no TestToolSet.
        /// </summary>
        public static TestToolSet Find() {
            GameObject objToolSet = GameObject.Find(CONTAINER_NAME);
            TestToolSet toolSet = null;

            if (objToolSet != null) {
                toolSet = objToolSet.GetComponent<TestToolSet>();
            }

            return toolSet;
        }

        // Use this for initialization
        private void Start() {
            // m_buttonPallete, m_buttonBW, m_colorPicker and the frame objects must be assigned in
            // the Inspector before Start runs. The picker's four events route its activity back
            // into this panel.
            m_buttonPallete.onClick.AddListener(OnPalleteColorClick);

            m_buttonBW.onClick.AddListener(OnPalleteBlackWhiteClick);

            m_colorPicker.PickColor += OnPickColor;

            m_colorPicker.ChangeHue += OnChangeHue;

            m_colorPicker.Open += OnColorPickerOpen;

            m_colorPicker.Close += OnColorPickerClose;

            //Init Frame Disable
            foreach (GameObject item in m_colorPresetFrames) {
                item.SetActive(false);
            }

            m_buttonPalleteFrame.SetActive(false);

            m_buttonBWFrame.SetActive(false);
        }

        private void OnColorPickerOpen()  {
            m_colorPicker.gameObject.SetActive(true);
        }

        private void OnColorPickerClose()  {
        }

        private void OnPickColor(Color color)  {
            m_currentColor = color;
            Debug.Log("Color Click = " + m_currentColor);
        }

        private void OnChangeHue(Color color)  {
            m_currentColor = color;
            Debug.Log("Color Slider = " + m_currentColor);

            // A hue change moves the highlight to the palette button only while the picker is in
            // palette state. The activeSelf check skips resetting the frames once the palette
            // frame is already shown.
            if (m_colorPicker.currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR) {
                if (m_buttonPalleteFrame.activeSelf == false) {
                    SetFramePalette();
                }
            }
        }

        /// <summary>
        /// Activates only the frame at index and clears the palette and black-and-white frames too.
        /// For example, index 2 with four frames leaves frames 0, 1 and 3 off.
        /// </summary>
        private void SetCurrentColorFrame(int index)  {
            for (int i = 0; i < m_colorPresetFrames.Length; i++) {
                if (index == i) {
                    m_colorPresetFrames[i].SetActive(true);
                } else {
                    m_colorPresetFrames[i].SetActive(false);
                }
            }

            m_buttonPalleteFrame.SetActive(false);

            m_buttonBWFrame.SetActive(false);
        }

        private void SetFramePalette()  {
            m_buttonPalleteFrame.SetActive(true);

            m_buttonBWFrame.SetActive(false);

            foreach (GameObject item in m_colorPresetFrames) {
                item.SetActive(false);
            }
        }

        private void SetFrameBW()   {
            m_buttonPalleteFrame.SetActive(false);

            m_buttonBWFrame.SetActive(true);

            foreach (GameObject item in m_colorPresetFrames) {
                item.SetActive(false);
            }
        }

        public void OnColorPresetClick(GameObject sender)  {
            // sender must be one of m_colorPresets, because its position selects both the swatch
            // whose Image colour goes into the picker and the frame to highlight.
            int index = Array.IndexOf(m_colorPresets, sender);

            Color presetColor = m_colorPresets[index].GetComponent<Image>().color;

            m_colorPicker.UpdateSingleColor(presetColor);

            SetCurrentColorFrame(index);
        }

        public void OnPalleteColorClick()  {
            SetFramePalette();
            m_colorPicker.OpenColorPickPanel();
        }

        public void OnPalleteBlackWhiteClick()  {
            SetFrameBW();
            m_colorPicker.OpenBlackWhitePickPanel();
        }

        public void UndoAction()  {
            Debug.Log("Undo Button Pressed");
        }

        public void ClearDoodle()  {
            Debug.Log("Clear Button Pressed");
        }

        public void DoneButton()  {
            Debug.Log("Done Button Pressed");
        }

        public void ChangeTool() {
        }

        public void SelectTool()  {
        }

        public void ChangeColorMode() {
        }

        public void SelectColorMode() {
        }
    }
}
