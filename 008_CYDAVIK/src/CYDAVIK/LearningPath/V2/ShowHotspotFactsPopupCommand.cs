/*
 * Asks for a facts popup at the hotspot's rect. The constructor takes the rect first, then the
 * subject name.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public class ShowHotspotFactsPopupCommand : ICommand
    {
        public string m_subjectName { get; private set; }

        public RectTransform m_hotspotRect { get; private set; }

        public ShowHotspotFactsPopupCommand(RectTransform target, string subjectName)
        {
            m_subjectName = subjectName;
            m_hotspotRect = target;
        }
    }
}
