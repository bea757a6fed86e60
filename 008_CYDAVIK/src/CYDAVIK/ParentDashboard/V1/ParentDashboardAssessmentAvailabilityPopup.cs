/*
 * Logs a view analytics event when the popup awakens. The back handler logs a click event and
 * destroys the popup's whole object.
 */
using CYDAVIK.Analytics.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentDashboardAssessmentAvailabilityPopup : MonoBehaviour
    {

        [SerializeField] private Button m_backButton;
        
        public void Awake()
        {
            var analyticsEvent = new ViewAnalyticsEvent("native member::native parents::native Assessment::native assessment phone popup","native member::native parents","native member::native parents::native Assessment::native assessment phone popup", false);
            AnalyticsReceiver.instance.LogEvent(analyticsEvent);
        }
        
        public void OnBackButtonClicked()
        {
            var action = "native parents:native breadcrumb interaction:native back";
            AnalyticsReceiver.instance.LogClickEvent(action, null, null, false, null);
            Destroy(gameObject);
        }
    }
}
