/*
 * Extends the base row for assessments already taken, showing the last score, a report button and
 * a lessons step. The state of the lessons step decides which of two chevrons and whether the
 * retake prompt are highlighted. Start wires the full report and lessons buttons once. Build runs
 * the base Build, then picks a perfect-score layout, a no-lessons layout or a lessons-progress
 * layout from the record. The lessons count that Build keeps also decides which lessons analytics
 * event is sent, and the retake and report analytics replace the base hooks.
 */
using System;
using CYDAVIK.Assessments.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V4.Center
{
    public class AssessmentListElementCompleted : AssessmentListElement
    {
        [Header("Completed")]
        [SerializeField]
        private Button _fullReportButton;
        [SerializeField]
        private TextMeshProUGUI _scoreText;
        [SerializeField]
        private TextMeshProUGUI _fullReportText;
        [SerializeField]
        private GameObject _noLessonsSection;
        [SerializeField]
        private Button _lessonsButton;
        [SerializeField]
        private GameObject _zeroLessonsSection;
        [SerializeField]
        private GameObject _someLessonsSection;
        [SerializeField]
        private TextMeshProUGUI _lessonsCountText;
        [SerializeField]
        private GameObject _lessonsInProgressTextObject;
        [SerializeField]
        private GameObject _lessonsCompleteTextObject;
        [SerializeField]
        private Image _chevron1;
        [SerializeField]
        private Image _chevron2;
        [SerializeField]
        private Image _testAgainButton;
        [SerializeField]
        private TextMeshProUGUI _testAgainText;

        [SerializeField]
        private Color _colorChevronActive;
        [SerializeField]
        private Color _colorChevronInactive;
        [SerializeField]
        private Color _colorTestAgainActive;
        [SerializeField]
        private Color _colorTestAgainInactive;

        /// <summary>
        /// Lessons total from the last Build, read by SendAnalyticsLessonsButton; the perfect-score
        /// path leaves it unchanged.
        /// </summary>
        private int _assignedLessons = 0;
        
        /// <summary>
        /// These buttons are wired once in Start rather than in Build, so rebuilding the row adds
        /// no further handlers for them.
        /// </summary>
        void Start()
        {
            _fullReportButton.onClick.AddListener(OnFullReportButtonClicked);
            _lessonsButton.onClick.AddListener(OnLessonsButtonClicked);
        }

        public override void Build(AssessmentData data)
        {
            base.Build(data);

            // The score is floored, so 87.9 becomes "87%", and it is coloured by the previous
            // proficiency level.
            _scoreText.text = Mathf.FloorToInt(data.PreviousInstanceScore) + "%";
            _scoreText.color = AssessmentCenterConstants.GetColorForProficiency(data.PreviousInstanceProficiencyLevel);

            //We are currently limiting this to the last attempt for this account
            if (data.InstanceCount > 1)
            {
                // More than one attempt shows Compare Results; one or fewer shows See Full Report.
                _fullReportText.text = "Compare Results";
            }
            else
            {
                _fullReportText.text = "See Full Report";
            }

            // Stays false unless every assigned lesson is done; it drives the second chevron and
            // the retake colours.
            bool lessonsComplete = false;

            // A score of 100 or more hides the lessons button, shows the no-lessons section and
            // greys both chevrons. lessonsComplete stays false, so the retake prompt is greyed as
            // well.
            if (data.PreviousInstanceScore >= 100)
            {
                _lessonsButton.gameObject.SetActive(false);
                _noLessonsSection.SetActive(true);
                _chevron1.color = _colorChevronInactive;
                _chevron2.color = _colorChevronInactive;
            }
            else
            {
                _lessonsButton.gameObject.SetActive(true);
                _lessonsButton.enabled = true;
                _noLessonsSection.SetActive(false);

                _assignedLessons = 0;

                int completedLessons = 0;

                // Without progress data, both counts stay at 0 and the zero-lessons section is
                // shown.
                if (data.AssessmentProgress != null)
                {
                    _assignedLessons = data.AssessmentProgress.Total;
                    completedLessons = data.AssessmentProgress.Progress;
                }

                if (_assignedLessons > 0)
                {
                    _zeroLessonsSection.SetActive(false);
                    _someLessonsSection.SetActive(true);

                    _lessonsCountText.text = completedLessons + "/" + _assignedLessons;
                    // Example: 3 of 3 done shows "3/3" in the level 4 colour and labels it
                    // Activities Completed. It also disables the lessons button component so it
                    // takes no clicks, and marks the lessons as complete.
                    if (completedLessons >= _assignedLessons)
                    {

                        _lessonsCountText.color = AssessmentCenterConstants.GetColorForProficiency(4);

                        _lessonsCompleteTextObject.SetActive(true);
                        _lessonsInProgressTextObject.SetActive(false);

                        _lessonsCompleteTextObject.GetComponent<TextMeshProUGUI>().text = "Activities Completed";

                        _lessonsButton.enabled = false;
                        lessonsComplete = true;
                    }
                    else
                    {
                        _lessonsCountText.color = AssessmentCenterConstants.GetColorForProficiency(2);
                        _lessonsCompleteTextObject.SetActive(false);
                        _lessonsInProgressTextObject.SetActive(true);

                        // Example: 1 of 3 reads Complete Activities in the level 2 colour; 0 of 3
                        // reads Start Activities.
                        if (completedLessons > 0)
                        {
                            _lessonsInProgressTextObject.GetComponent<TextMeshProUGUI>().text = "Complete Activities";
                        }
                        else
                        {
                            _lessonsInProgressTextObject.GetComponent<TextMeshProUGUI>().text = "Start Activities";
                        }
                    }
                }
                else
                {
                    _zeroLessonsSection.SetActive(true);
                    _someLessonsSection.SetActive(false);
                }

                // Completed lessons move the highlight from the first chevron to the second.
                if(lessonsComplete)
                {
                    _chevron2.color = _colorChevronActive;
                    _chevron1.color = _colorChevronInactive;
                }
                else
                {
                    _chevron1.color = _colorChevronActive;
                    _chevron2.color = _colorChevronInactive;
                }
            }

            // The retake prompt is highlighted only once all assigned lessons are complete.
            if (lessonsComplete)
            {
                _testAgainButton.color = _colorTestAgainActive;
                _testAgainText.color = _colorTestAgainActive;
            }
            else
            {
                _testAgainButton.color = _colorTestAgainInactive;
                _testAgainText.color = _colorTestAgainInactive;
            }

        }

        #region Analytics
        /// <summary>
        /// Uses the count from the last Build: with lessons assigned it reports a lessons start,
        /// and otherwise a go-to-lessons event.
        /// </summary>
        protected override void SendAnalyticsLessonsButton()
        {
            if (_assignedLessons > 0)
            {
                AnalyticsSender.AssessmentCenterLessonsStart(_assessmentName, _assessmentId.ToString());
            }
            else
            {
                AnalyticsSender.AssessmentCenterLessonsGoTo(_assessmentName, _assessmentId.ToString());
            }
        }
        protected override void SendAnalyticsAssessmentButton()
        {
            AnalyticsSender.AssessmentCenterAssessmentRetake(_assessmentName, _assessmentId.ToString());
        }
        protected override void SendAnalyticsFullReportButton()
        {
            AnalyticsSender.AssessmentCenterAssessmentDetailedView(_assessmentName, _assessmentId.ToString());
        }
        #endregion
    }
}
