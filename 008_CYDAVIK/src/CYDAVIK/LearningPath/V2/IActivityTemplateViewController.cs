/*
 * Binds an activity to a tile together with a click callback that receives that activity; it can
 * also reset visuals, delete the tile, and toggle background visibility.
 */
using CYDAVIK.LearningPath.V2.Data;
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityTemplateViewController : ILearningPathViewController
    {
        bool IsBackgroundVisible { get; set; }

        void Bind(IActivityInfo activityInfo, Action<IActivityInfo> activityButtonClickedCallback);
        void ResetVisuals();
        void Delete();
    }
}
