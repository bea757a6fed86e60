/*
 * Fills a table of paired text cells (main and underline) and keeps every row as tall as its
 * tallest main cell. InitializeAssessmentTable writes the strings and rescales once. Start runs
 * InitTable, which rescales between two end-of-frame waits and only then sets isInit. Update
 * rescales again on every frame. Rows are read in blocks of transform.childCount cells, and the
 * table's own height follows its first child's height.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Class for showing assessment table info
    /// </summary>
    public class AssessmentTableInfo : MonoBehaviour
    {
        private static readonly string PREFAB_NAME = "AssessmentTableInfo";

        [SerializeField]
        private Text[] m_cellTextArray;

        [SerializeField]
        private Text[] m_cellUnderlineTextArray;

        /// <summary>
        /// False until InitTable has finished its second end-of-frame wait; read through isInit.
        /// </summary>
        private bool m_isInit;

        [SerializeField]
        private float m_textTopOffset = 3f;

        [SerializeField]
        private float m_extraHeightOfScrollPanel = 3f;

        public bool isInit
        {
            get
            {
                return m_isInit;
            }
        }

        public static AssessmentTableInfo Create(Transform parent)
        {
            GameObject popup_object = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            AssessmentTableInfo popup = popup_object.GetComponent<AssessmentTableInfo>();
            popup_object.transform.SetParent(parent, false);
            return popup;
        }

        public void InitializeAssessmentTable(string[] tableText, string[] underlineTableText)
        {
            // Both cell arrays must hold exactly as many entries as tableText; on a mismatch an
            // error is logged and no cell is written.
            if (tableText.Length != m_cellTextArray.Length)
            {
                Debug.LogError("Different count text elements between parameters and cells in the table");
                return;
            }
            if (tableText.Length != m_cellUnderlineTextArray.Length)
            {
                Debug.LogError("Different count text elements between parameters and cells in the table");
                return;
            }
            for (int i = 0; i < m_cellTextArray.Length; i++)
            {
                m_cellTextArray[i].text = tableText[i];
                m_cellUnderlineTextArray[i].text = underlineTableText[i];
            }
            InitTableScale();
        }

        private IEnumerator InitTable()
        {
            m_isInit = false;
            yield return new WaitForEndOfFrame();
            InitTableScale();
            yield return new WaitForEndOfFrame();
            m_isInit = true;
        }

        private void InitTableScale()
        {
            // The cells per row come from the number of direct children, and the row count is half
            // the cell count. With 6 cells and 2 children there are 3 rows, and row 1 covers cells
            // 2 and 3.
            int segmentSize = transform.childCount;
            int countRows = m_cellTextArray.Length / 2;
            for (int i = 0; i < countRows; i++)
            {
                // find max height 
                float maxValue = 0f;
                for (int j = 0; j < segmentSize; j++)
                {
                    if (m_cellTextArray[i * segmentSize + j].rectTransform.rect.height > maxValue)
                    {
                        maxValue = m_cellTextArray[i * segmentSize + j].rectTransform.rect.height;
                    }
                }
                // set max height for each cell in row
                for (int j = 0; j < segmentSize; j++)
                {
                    Text cellText = m_cellTextArray[i * segmentSize + j];
                    Text underlineCellText = m_cellUnderlineTextArray[i * segmentSize + j];
                    // Setting minHeight on each cell's parent makes every cell in the row report
                    // the tallest cell's height to its layout.
                    cellText.transform.parent.GetComponent<LayoutElement>().minHeight = maxValue;
                    underlineCellText.transform.parent.GetComponent<LayoutElement>().minHeight = maxValue;
                    // Moves each text down by half its own height plus m_textTopOffset, e.g. a
                    // height of 40 and an offset of 3 give a y of -23.
                    cellText.rectTransform.anchoredPosition = new Vector2(cellText.rectTransform.anchoredPosition.x,
                        -cellText.rectTransform.rect.height / 2 - m_textTopOffset);
                    underlineCellText.rectTransform.anchoredPosition = new Vector2(underlineCellText.rectTransform.anchoredPosition.x,
                        -underlineCellText.rectTransform.rect.height / 2 - m_textTopOffset);
                }
            }
            RectTransform tableRectTransform = gameObject.GetComponent<RectTransform>();
            // The first child is read as the content container; the table becomes its height plus
            // m_extraHeightOfScrollPanel, e.g. 200 + 3 = 203.
            RectTransform tableContainerRectTransform = transform.GetChild(0).GetComponent<RectTransform>();
            float tableContentHeight = tableContainerRectTransform.sizeDelta.y;
            tableRectTransform.sizeDelta = new Vector2(tableRectTransform.sizeDelta.x,
                tableContentHeight + m_extraHeightOfScrollPanel);
        }

        private void Start()
        {
            StartCoroutine(InitTable());
        }

        /// <summary>
        /// Recomputes every frame, so row heights and the table height follow text changes made
        /// after initialization.
        /// </summary>
        private void Update()
        {
            InitTableScale();
        }
    }
}
