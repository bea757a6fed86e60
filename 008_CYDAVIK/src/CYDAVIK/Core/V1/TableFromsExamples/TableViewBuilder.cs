/*
 * Builds a table card and its answer rows from a ShowTableOC command. HandleOC first destroys the
 * previous table and rows, then clones the card's prototype, finds two marker transforms inside it
 * and places one cloned answer row per child at even spacing between them. The builder exposes
 * itself through a static instance set in Awake, which TableRowView reads to reach the current
 * rows and the multiple-choice flag.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableViewBuilder : ViewBuilder, IMonoListener<ShowTableOC>
    {
        /// <summary>
        /// Set by the latest Awake; null until one has run.
        /// </summary>
        private static TableViewBuilder m_instance;

        [SerializeField] protected TableController m_tableController;

        public static TableViewBuilder instance
        {
            get { return m_instance; }
        }


        void Awake()
        {
            m_instance = this;
        }

        private GameObject m_currentTable;
        private Transform m_currentFirstRow;
        private Transform m_currentLastRow;
        public bool isMultiChioseAllowed { get; set; }
        public TableView tableView { get; set; }

        public List<TableRowView> currectAnswers { get; set; }

        /// <summary>
        /// Rows are built only when a table object is present and the card reports a nonzero count;
        /// the return value is always 0.
        /// </summary>
        public float HandleOC(ShowTableOC command)
        {
            var _questionTb = command.questionCard;
            ClearPrevQuestion();
            ClearAllAnswerView();
            BuildOnlyCard(_questionTb);
            if (m_currentTable != null && _questionTb.count != 0)
            {
                BuildAnswer(_questionTb);
            }

            return 0;
        }


        private void ClearPrevQuestion()
        {
            if (m_currentTable != null)
            {
                Destroy(m_currentTable);
            }

            // Clearing the markers keeps DetectAnswerPosition from using transforms of the
            // destroyed card.
            m_currentFirstRow = null;
            m_currentLastRow = null;
        }

        private void ClearAllAnswerView()
        {
            if (currectAnswers != null)
            {
                foreach (var o in currectAnswers)
                {
                    Destroy(o.gameObject);
                }
            }
            // Starts a fresh list for BuildAnswer to fill; BuildAnswer relies on this running
            // first.
            currectAnswers = new List<TableRowView>();
        }

        /// <summary>
        /// Spaces rows linearly between the first and last markers by index; with first at (0,0,0),
        /// last at (0,-300,0) and four answers, indices 0 to 3 land at y 0, -100, -200 and -300. A
        /// missing marker gives the zero vector, and one or fewer answers gives half of the
        /// last-minus-first offset.
        /// </summary>
        private Vector3 DetectAnswerPosition(int answerIndex, int answerCount)
        {
            if (m_currentFirstRow == null)
            {
                Debug.LogError(
                    "You try detect answer postion but marker object not found in card markerNane = 'answer_fist'");
                return Vector3.zero;
            }

            if (m_currentLastRow == null)
            {
                Debug.LogError(
                    "You try detect answer postion but marker object not found in card markerNane = 'answer_last'");
                return Vector3.zero;
            }
            if (answerCount <= 1)
            {
                Debug.LogError("Only One Answer in question card"); 
                return (m_currentLastRow.localPosition - m_currentFirstRow.localPosition) / 2;
            }
            

            return  m_currentFirstRow.localPosition +
                        answerIndex * (m_currentLastRow.localPosition - m_currentFirstRow.localPosition) /
                        (answerCount-1);
        }

        /// <summary>
        /// The clone is parented to the builder at zero local position and unit scale; missing
        /// markers are logged only when the card has children, and building continues either way.
        /// </summary>
        private GameObject BuildOnlyCard(Table card)
        {
            var proto = ProtoViewFactory.instance.GetProtoById(card.protoId);
            if (proto == null)
            {
                Debug.LogError("try buil QuestionCard but proto not found protoId=" + card.protoId);
                return null;
            }
            m_currentTable = Instantiate(proto.gameObject);
            m_currentTable.name = "table_" + card.id+"_"+ card.name;
            m_currentTable.transform.SetParent(transform);
            m_currentTable.transform.localPosition = Vector3.zero;
            m_currentTable.transform.localScale = Vector3.one;
            m_currentFirstRow = m_currentTable.transform.FindInTwoLevelChild("answer_first");
            m_currentLastRow =  m_currentTable.transform.FindInTwoLevelChild("answer_last");
            
            if (card.children.Count > 0)
            {
                if (m_currentFirstRow == null || m_currentLastRow == null)
                {
                    Debug
                        .LogError("Card has answer variant but not fined answer but m_currentFirstAnswer==null|| m_currentLastAnswer==nul ");
                }
            }
            tableView = m_currentTable.AddComponent<TableView>();
            tableView.InitViewByModelObject(card);

            return m_currentTable;
        }

        private void BuildAnswer(Table card)
        {
            // Row prototypes use the negated card id, so a card with protoId 5 takes its rows from
            // prototype -5.
            var proto = ProtoViewFactory.instance.GetProtoById(-card.protoId);
            

            if (proto == null)
            {
                Debug.LogError("try buil answer in QuestionCard but proto answer  not found protoId=" + card.protoId);
                return;
            }


            foreach (var tableRow in card.children.Values)
            {
                var ansObject = Instantiate(proto.gameObject);
                var answerView = ansObject.AddComponent<TableRowView>();
                // Registering the row lets ClearAllAnswerView destroy it and lets TableRowView
                // clear it on single-choice selection.
                currectAnswers.Add(answerView);
                ansObject.transform.SetParent(m_currentTable.transform);
                // The row's own id is used as its index, so ids from 0 to count minus one span the
                // markers exactly.
                ansObject.transform.localPosition = DetectAnswerPosition(tableRow.id, card.count);
                answerView.InitViewByModelObject(tableRow);
                answerView.InitPropertyBySelfChildObject();
                answerView.SubcribeButons();
                ansObject.name = "answer_" + tableRow.id;
            }
        }
    }
}
