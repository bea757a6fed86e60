/*
 * Avatar contract initialised with a motion controller category, optionally together with an
 * IContainer, then either placed directly or moved to a position with an arrival callback.
 */
using System;
using UnityEngine;

using GAF.Core;

using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2.Core
{
    public interface ILearningPathAvatar
    {
        void Init(string motionControllerCategory);
        void Init(string motionControllerCategory, IContainer container);
        void MoveTo(Vector3 position, Action AvatarArrivedCallback);
		void SetPosition(Vector3 pos);
    }
}
