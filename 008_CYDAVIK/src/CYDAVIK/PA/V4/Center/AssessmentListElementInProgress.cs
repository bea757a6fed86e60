/*
 * Extends the base row for paused assessments, showing when the attempt was paused, how far it
 * got, and a reset button wired to the base reset handler.
 */
using System;
using CYDAVIK.Assessments.V1;
using CYDAVIK.PA.V1;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.PA.V4.Center
{
    public class AssessmentListElementInProgress : AssessmentListElement
    {
        [Header("InProgress")]
        [SerializeField]
        private Button _resetButton;
        [SerializeField]
        private TextMeshProUGUI _textPercentComplete;
        [SerializeField]
        private TextMeshProUGUI _textDatePaused;
        [SerializeField]
        private Slider _slider;

        public override void Build(AssessmentData data)
        {
            base.Build(data);

            string lastUpdate = string.Empty;
            try
            {
                // Formatted as full month name, two-digit day and four-digit year. If the text
                // does not parse, a warning is logged and the label reads "Paused: " with nothing
                // after it.
                lastUpdate = string.Format("{0:MMMM dd, yyyy}", DateTime.Parse(data.LastUpdate));
            }
            catch
            {
                CYDAVIK.Core.Utils.V2.CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Could not parse datetime");
            }
            _textDatePaused.text = string.Format("Paused: {0}", lastUpdate);
            // A missing progress value counts as 0. Mathf.Round sends halves to the even number,
            // so 42.5 shows "42% Completed".
            _textPercentComplete.text = Mathf.Round(data.Progress.GetValueOrDefault()) + "% Completed";
            // Progress becomes a fraction with a floor of 0.075 so that some fill always shows: 3
            // gives 0.075 and 50 gives 0.5.
            _slider.value = Mathf.Max(data.Progress.GetValueOrDefault()/100,.075f);

            _resetButton.onClick.AddListener(OnResetButtonClicked);
        }
        
        #region Analytics
        /// <summary>
        /// Continue and restart analytics replace the base hooks.
        /// </summary>
        protected override void SendAnalyticsAssessmentButton()
        {
            AnalyticsSender.AssessmentCenterAssessmentContinue(_assessmentName, _assessmentId.ToString());
        }
        protected override void SendAnalyticsResetButton()
        {
            AnalyticsSender.AssessmentCenterAssessmentRestart(_assessmentName, _assessmentId.ToString());
        }
        #endregion
    }
}
