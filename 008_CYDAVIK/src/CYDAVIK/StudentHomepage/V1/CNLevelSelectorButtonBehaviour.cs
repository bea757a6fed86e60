/*
 * Opens the level selection window when a pointer is released over this object, after logging an
 * analytics event that marks the opening as manual.
 */
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.StudentHomepage.V1
{
    public class CNLevelSelectorButtonBehaviour : MonoBehaviour, IPointerUpHandler
    {
        public void OnPointerUp(PointerEventData eventData)
        {
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@cnLevelSelect:openPopup:manual"));
            WindowsManager.instance.OpenLevelSelection();
        }
    }
}
