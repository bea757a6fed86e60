/*
 * Starts background music for an environment key, looks up sounds by key, shuts down, and holds a
 * settable OnMouseVoPreloadComplete callback.
 */
using CYDAVIK.IOC.V1.Assets;
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Audio
{
    public interface ILearningPathAudioManager
    {
        void StartBackgroundMusic(string environmentKey);
        void Shutdown();

        LearningPathSound GetSound(string soundKey);
        Action OnMouseVoPreloadComplete { get; set; }
    }
}
