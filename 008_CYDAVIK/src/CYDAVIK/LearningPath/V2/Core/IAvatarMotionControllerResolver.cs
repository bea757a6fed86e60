/*
 * Gets a motion controller for a GameObject; the category defaults to "animator".
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
	public interface IAvatarMotionControllerResolver
	{
		IAvatarMotionController Resolve(GameObject obj, string category = "animator");
	}
}
