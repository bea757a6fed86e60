/*
 * Output command that carries whether the left hand is now selected, with an optional tick for the
 * base command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SwapHandOC : OutputCommand
	{
		public SwapHandOC()
		{
		}

		public SwapHandOC(bool isLeftHand, int tick = 0) : base(tick)
		{
			this.isLeftHand = isLeftHand;
		}

		public bool isLeftHand { get; set; }
	}
}
