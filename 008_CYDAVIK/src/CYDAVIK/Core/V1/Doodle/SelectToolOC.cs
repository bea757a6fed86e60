/*
 * Output command that carries the newly active tool, with an optional tick handed to the base
 * command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SelectToolOC : OutputCommand
	{
		public SelectToolOC()
		{
		}

		public SelectToolOC(Tool activeTool, int tick = 0) : base(tick)
		{
			this.activeTool = activeTool;
		}

		public Tool activeTool { get; set; }
	}
}
