/*
 * Places an avatar at a Vector3 or moves it to one, exposing moving state, heading and a
 * MoveComplete callback.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
	public interface IAvatarMotionController
	{
        System.Action MoveComplete { get; set; }
		bool IsMoving { get; set; }
		int Heading { get; set; }

		void SetPosition(Vector3 position);
        void MoveTo(Vector3 target);
	}
}
