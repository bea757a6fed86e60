/*
 * Extends the base row for assessments not yet started, adding the time estimate and, for rows
 * whose scope is not "full", a guided or independent badge. Pressing the take button sends start
 * analytics.
 */
using CYDAVIK.Assessments.V1;
using CYDAVIK.PA.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V4.Center
{
    public class AssessmentListElementUnStarted : AssessmentListElement
    {
        #region Constants
        private const string GUIDETYPE_GUIDED = "guided";
        #endregion

        [Header("UnStarted")]
        [SerializeField]
        protected TextMeshProUGUI _estimatedTimeLabel;

        [SerializeField]
        private TextMeshProUGUI _guidedLabel;
        [SerializeField]
        private Image _guidedImage;
        [SerializeField]
        private Sprite _spriteGuided;
        [SerializeField]
        private Sprite _spriteIndependent;
        private const string _stringGuided = "Guided";
        private const string _stringIndependent = "Independent";

        public override void Build(AssessmentData data)
        {
            base.Build(data);

            // The plural is used only above one: 1 gives "1 Minute", 5 gives "5 Minutes" and 0
            // gives "0 Minute".
            _estimatedTimeLabel.text = data.TimeEstimate.ToString() + " Minute" + (data.TimeEstimate > 1 ? "s" : string.Empty);

            // Full-scope rows keep the badge sprite and text set in the prefab. For other rows,
            // any guide type except "guided", including null, shows Independent.
            if(data.Scope != "full")
            {
                if(data.GuideType == GUIDETYPE_GUIDED)
                {
                    _guidedImage.sprite = _spriteGuided;
                    _guidedLabel.text = _stringGuided;
                }
                else
                {
                    _guidedImage.sprite = _spriteIndependent;
                    _guidedLabel.text = _stringIndependent;
                }
            }

        }

        #region Analytics
        protected override void SendAnalyticsAssessmentButton()
        {
            AnalyticsSender.AssessmentCenterAssessmentStart(_assessmentName, _assessmentId.ToString());
        }
        #endregion
    }
}
