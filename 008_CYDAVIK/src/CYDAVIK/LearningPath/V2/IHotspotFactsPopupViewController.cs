/*
 * Shows the facts popup at a target for a subject in a named environment.
 */
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IHotspotFactsPopupViewController : ILearningPathViewController
    {
		void Show(RectTransform target, ISubjectInfo subject, string environment);
    }
}
