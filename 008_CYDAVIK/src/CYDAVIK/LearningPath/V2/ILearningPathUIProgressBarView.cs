/*
 * Progress bar view with settable level progress, level, title and image texture.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathUIProgressBarView : ILearningPathView
    {
        int LevelProgress { get; set; }
        int Level { get; set; }
        string Title { get; set; }
        Texture Image { get; set; }
    }
}
