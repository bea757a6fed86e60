/*
 * Page view exposing environment content and the UI canvas, toggles for the UI and biome cameras,
 * and a call to destroy the environment content.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{        
	public interface ILearningPathPageView : ILearningPathView
    {
        GameObject EnvironmentContent { get; }
        GameObject UICanvas { get; }
        bool IsUICameraEnabled { get; set; }
        bool IsBiomeCameraEnabled { get; set; }

        void DestroyEnvironmentContent();
    }
}
