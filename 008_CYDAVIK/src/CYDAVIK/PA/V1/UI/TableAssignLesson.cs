/*
 * Builds the tablet lessons tab from a prefab, fills it with one list element per skill, and each
 * frame toggles Text and Image components depending on whether they lie inside a scroll area.
 * Create instantiates and attaches the tab, and Initialize then builds the rows. LateUpdate waits
 * a few frames before it starts checking. After that, each frame it walks the whole child
 * hierarchy and enables or disables each Text or Image by comparing its edges with the area's
 * edges. The area edges are scaled by the camera aspect.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class TableAssignLesson : MonoBehaviour
    {
        public const string LESSON_TAB_PREFAB_TABLET = "Tablet/LessonsTabTablet";
        /// <summary>
        /// Reference aspect ratio: when Camera.main.aspect equals this value, the area edges in
        /// CheckObject are left unscaled.
        /// </summary>
        public float aspectOffset = 1.358f;

        [SerializeField]
        private GameObject m_content;

        private GameObject m_scrollArea;
        private int m_currentFrame;
        private bool m_canChecking;
        [SerializeField]
        private bool m_islateUpdateEnable = true;
        /// <summary>
        /// Number of LateUpdate calls to skip before the visibility checks begin.
        /// </summary>
        private int m_countWaitFrame = 3;

        private List<LessonListElement> m_skillAssessmentList = new List<LessonListElement>();

        public GameObject content
        {
            get { return m_content; }
        }

        public List<LessonListElement> skillAssessmentList
        {
            get { return m_skillAssessmentList; }
            set { m_skillAssessmentList = value; }
        }

        /// <summary>
        /// Loads the tab prefab from Resources, instantiates it under parent and resets scale and
        /// position. A zero sizeDelta and anchoredPosition make the rect exactly the size its
        /// anchors give it inside the parent.
        /// </summary>
        public static TableAssignLesson Create(Transform parent)
        {
            var resourceName = LESSON_TAB_PREFAB_TABLET;
            GameObject goInstance = Instantiate(Resources.Load(resourceName)) as GameObject;
            TableAssignLesson tabAssignLesson = goInstance.GetComponent<TableAssignLesson>();
            goInstance.transform.SetParent(parent.transform);
            goInstance.transform.localScale = Vector3.one;
            goInstance.transform.localPosition = Vector3.zero;
            goInstance.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            goInstance.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            return tabAssignLesson;
        }

        /// <summary>
        /// Clears the element references and creates one LessonListElement under the content rect
        /// for each skill, in the order of skillAssessmenList. Each element receives the same
        /// confirmation callback and lesson data.
        /// </summary>
        public void Initialize(AssignLessonsResult assignLessonsResult, AssessmentAssignmentLessonData lessonData, Action<int, int[]> assignLessonConfirmation)
        {
            m_skillAssessmentList.Clear();
            var contentTransform = m_content.GetComponent<RectTransform>();
            foreach (AssignSkillAssessmentInfo skill in assignLessonsResult.skillAssessmenList)
            {
                var skillAssessmentField = LessonListElement.Create(contentTransform, gameObject);
                skillAssessmentField.Initialize(skill, null, assignLessonConfirmation, lessonData);
                m_skillAssessmentList.Add(skillAssessmentField);


            }
        }

        /// <summary>
        /// The counter reaches m_countWaitFrame on the third call, so checking begins on the fourth
        /// LateUpdate. It then runs every frame while m_islateUpdateEnable is true.
        /// </summary>
        void LateUpdate()
        {
            if (!m_canChecking)
            {
                m_currentFrame++;
                if (m_currentFrame == m_countWaitFrame)
                {
                    m_canChecking = true;
                }
            }
            else
            {
                if (m_islateUpdateEnable)
                {
                    DisableOffScreenObjects(gameObject, m_scrollArea);
                }
            }
        }

        /// <summary>
        /// Edges are taken as position plus or minus half the rect size, which treats the pivot as
        /// centred. The object is hidden only when it lies wholly left, right, above or below the
        /// area; any overlap keeps it shown.
        /// </summary>
        void CheckObject(Transform obj, GameObject area)
        {
            var rect = obj.GetComponent<RectTransform>();
            var areaRect = area.GetComponent<RectTransform>();

            float objHeight = rect.rect.height;
            float areaHeight = areaRect.rect.height;

            float objWidth = rect.rect.width;
            float areaWidth = areaRect.rect.width;

            float objBottomEdge = obj.position.y - objHeight/2f;
            float areaTopEdge = area.transform.position.y + areaHeight/2f;

            float objTopEdge = obj.position.y + objHeight/2f;
            float areaBottomEdge = area.transform.position.y - areaHeight/2f;

            float objLeftEdge = obj.position.x - objWidth/2f;
            float areaRightEdge = area.transform.position.x + areaWidth/2f;

            float objRightEdge = obj.position.x + objWidth/2f;
            float areaLeftEdge = area.transform.position.x - areaWidth/2f;
            // Each area edge is multiplied by 1 + (aspect - aspectOffset). With aspect 1.778 and
            // offset 1.358 the factor is 1.42, so an edge at 100 moves to 142. Wider screens push
            // the edges outward.
            areaLeftEdge = areaLeftEdge + (Camera.main.aspect-aspectOffset)*areaLeftEdge;
            areaRightEdge = areaRightEdge + (Camera.main.aspect-aspectOffset)*areaRightEdge;
            areaTopEdge = areaTopEdge + (Camera.main.aspect-aspectOffset)*areaTopEdge;
            areaBottomEdge = areaBottomEdge + (Camera.main.aspect-aspectOffset)*areaBottomEdge;
            Text textDisable = obj.GetComponent<Text>();
            Image imageDisable = obj.GetComponent<Image>();

            if (objRightEdge < areaLeftEdge || objLeftEdge > areaRightEdge || objBottomEdge > areaTopEdge ||
                objTopEdge < areaBottomEdge)
            {
                // When a node has both a Text and an Image, only the Text is toggled.
                if (textDisable != null)
                {
                    textDisable.enabled = false;
                }
                else if (imageDisable != null)
                {
                    imageDisable.enabled = false;
                }
            }
            else
            {
                if (textDisable != null)
                {
                    textDisable.enabled = true;
                }
                else if (imageDisable != null)
                {
                    imageDisable.enabled = true;
                }
            }
        }

        /// <summary>
        /// Depth-first walk over every descendant. A child is checked only if it has a Text or an
        /// Image, but its own children are visited either way.
        /// </summary>
        void DisableOffScreenObjects(GameObject parent, GameObject area)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                var child = parent.transform.GetChild(i).gameObject;
                var textChild = child.GetComponent<Text>();
                var imageChild = child.GetComponent<Image>();
                if (textChild != null || imageChild != null)
                {
                    CheckObject(child.transform, m_scrollArea);
                }
                DisableOffScreenObjects(child, area);
            }
        }
    }
}
