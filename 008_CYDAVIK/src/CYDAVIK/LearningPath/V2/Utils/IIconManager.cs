/*
 * Fetches icons through request objects, and releases them by key or all at once.
 */
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public interface IIconManager
    {
        void GetIcon(IIconManagerRequest request);
        void ReleaseIcon(string key);
        void ReleaseIcons();
    }
}
