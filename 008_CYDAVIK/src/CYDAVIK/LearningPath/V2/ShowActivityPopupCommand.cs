/*
 * Asks for an activity preview popup next to the given dot's rect, listing all of that point's
 * activities.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{

    public class ShowActivityPopupCommand : ICommand
    {
        public RectTransform m_target { get; private set; }

        public IActivityInfo[] m_activityInfo { get; private set; }

        public ShowActivityPopupCommand(RectTransform target, IActivityInfo[] activity)
        {
            m_target = target;
            m_activityInfo = activity;
        }
    }
}
