/*
 * Holds references to the scene's tool-set panel and colour picker. Start replaces any
 * Inspector-assigned references with whatever the two static scene lookups return.
 */
using UnityEngine;

namespace CYDAVIK.ArtActivities.UI {

    public class TestArtToolBox : MonoBehaviour {

        [SerializeField]
        private TestToolSet m_toolSetPanel;

        [SerializeField]
        private ColorPicker m_colorPickerPanel;

        public TestToolSet toolSetPanel { get { return m_toolSetPanel; } set { m_toolSetPanel = value; } }

        public ColorPicker colorPickerPanel { get { return m_colorPickerPanel; } set { m_colorPickerPanel = value; } }

        // Use this for initialization
        private void Start() {
            Initialize(TestToolSet.Find(), ColorPicker.Find());
        }

        private void Initialize(TestToolSet toolSet, ColorPicker colorPicker) {
            m_toolSetPanel = toolSet;
            m_colorPickerPanel = colorPicker;
        }
    }
}
