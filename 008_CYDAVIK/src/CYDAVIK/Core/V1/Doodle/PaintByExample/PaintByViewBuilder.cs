/*
 * Builds view objects for a numbered-painting document. After the base view is built, it destroys
 * the previous document's labels and creates one label per region, showing the region's palette id
 * at its numberPosition.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByViewBuilder : DrawingViewBuilder
    {
        [SerializeField] private GameObject m_numberPrefab;
        [SerializeField] private GameObject m_numbersParent;
        /// <summary>
        /// Tracks every label created by BuildNumbers so that ClearAllNumbers can remove them when
        /// the next document is built.
        /// </summary>
        public List<GameObject> m_numbers;

        public override void BuildNewDocument(Document doc)
        {
            base.BuildNewDocument(doc);
            ClearAllNumbers();

            // Expects a PaintByDocument; any other document type leaves pbDocument null.
            var pbDocument = doc as PaintByDocument;

            BuildNumbers(pbDocument.elements);
        }

        private void ClearAllNumbers()
        {
            foreach (var m_number in m_numbers)
            {
                GameObject.DestroyObject(m_number);
            }

            m_numbers.Clear();
        }

        private void BuildNumbers(PaintByElementContainer elements)
        {
            foreach (var pbElement in elements.children.Values)
            {
                var newNumber = GameObject.Instantiate(m_numberPrefab);
                m_numbers.Add(newNumber);
                
                // Names read like "number_id=3_clr=5".
                newNumber.name = "number_id=" + pbElement.id + "_clr=" + pbElement.colorIndex;
                
                // The parent is set before localPosition, so the position is relative to
                // m_numbersParent; e.g. the region at (-298, -219) gets that local offset with z
                // 0.
                newNumber.transform.SetParent(m_numbersParent.transform);
                newNumber.transform.localPosition = pbElement.numberPosition;
                var text = newNumber.GetComponentInChildren<Text>();
                text.text = pbElement.colorIndex.ToString();
            }
        }
    }
}
