/*
 * Converts a GetInfoAnimationData payload into plain lists: the animation type, a copy of the
 * image names, and one MAnimationDataState for each payload state, kept in payload order.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MAnimationData
	{
		public string animationType;
		public System.Collections.Generic.List<string> images;
		public System.Collections.Generic.List<MAnimationDataState> states;

		public MAnimationData(GetInfoAnimationData animationData)
		{
			// A null payload leaves all three fields null rather than empty.
			if(animationData == null)
			{
				return;
			}
			this.animationType = animationData.m_animationType;
			images = new System.Collections.Generic.List<string>();
			images.AddRange(animationData.m_images);

			this.states = new System.Collections.Generic.List<MAnimationDataState>();
			// Bounded by the state count, so every entry of m_states is converted.
			for(int i = 0; i < animationData.m_states.Length; i++)
			{
				MAnimationDataState animationState = new MAnimationDataState(animationData.m_states[i]);
				this.states.Add(animationState);
			}
		}
	}
}
