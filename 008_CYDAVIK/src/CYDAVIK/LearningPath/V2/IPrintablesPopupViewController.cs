/*
 * Printables controller with Init, Hide and a settable world-space point named
 * TweedFromWorldSpace.
 */
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	public interface IPrintablesPopupViewController : ILearningPathViewController
	{
        Vector3 TweedFromWorldSpace { get; set; }

        void Init();
        void Hide();
	}
}
