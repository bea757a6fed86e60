/*
 * Asks for a completed-activity popup at the dot's rect, showing one activity and how many times
 * it was played, for example 3.
 */
using UnityEngine;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public class ShowCompletedActivityPopupCommand : ICommand
    {
        public RectTransform m_target { get; private set; }

        public IActivityInfo m_activityInfo { get; private set; }

        public int m_activityPlayCount { get; private set; }

        public ShowCompletedActivityPopupCommand(RectTransform target, IActivityInfo activity, int playcount)
        {
            m_target = target;
            m_activityInfo = activity;
            m_activityPlayCount = playcount;
        }
    }
}
