/*
 * Output command that carries the tool container that is now selected; the tick defaults to 0 and
 * goes to the base output command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SelectToolContainerOC : OutputCommand
	{
		public SelectToolContainerOC()
		{
		}

		public SelectToolContainerOC(ToolContainer selectedToolContainer, int tick = 0) : base(tick)
		{
			this.selectedToolContainer = selectedToolContainer;
		}

		public ToolContainer selectedToolContainer { get; set; }
	}
}
