/*
 * Progress bar controller initialised from environment data, with a settable path level and title
 * and a SetProgress call taking an int.
 */
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathUIProgressBarViewController : ILearningPathViewController
    {
        int PathLevel { get; set; }
        string Title { get; set; }

        void SetProgress(int progress);
        void Init(ILearningPathEnvironment data);
    }
}
