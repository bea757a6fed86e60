/*
 * Copies an animation state payload's type and frames into a new list; if the payload is null,
 * both fields stay null.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MAnimationDataState
	{
		public string stateType;
		public List<int> frames;

		public MAnimationDataState(GetInfoAnimationState animationState)
		{
			if (animationState == null)
			{
				return;
			}

			stateType = animationState.m_type;
			frames = new List<int>();
			frames.AddRange(animationState.m_frames);
		}
	}
}
