using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Mirrors the tool views for a left or right hand. Not kept in history.
	/// </summary>
	public class SwapHandIC : InputCommand
	{
		public SwapHandIC()
		{
		}

		public SwapHandIC(bool isLeftHand)
		{
			this.isLeftHand = isLeftHand;
		}

		public bool isLeftHand { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			return new List<OutputCommand> { new SwapHandOC(isLeftHand) };
		}
	}
}
