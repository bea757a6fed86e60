/*
 * Icon request carrying a key, path and URI, told on completion whether it succeeded and given the
 * texture.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public interface IIconManagerRequest
    {
        string IconKey { get; }
        string IconPath { get; }
        string IconUri { get; }

        void OnRequestComplete(bool success, Texture2D texture);
    }
}
