using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Selects a tool of the selected group; without an id the group's selected tool. Nothing
	/// happens when the group has no such tool. Not kept in history.
	/// </summary>
	public class SelectToolIC : InputCommand
	{
		private bool m_hasId;

		public SelectToolIC()
		{
		}

		public SelectToolIC(int toolId)
		{
			this.toolId = toolId;
			m_hasId = true;
		}

		public int toolId { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var container = (modelBase as DrawingModel).toolbox.GetSelectedToolContainer();
			if (container == null)
			{
				return new List<OutputCommand>();
			}
			int id = m_hasId ? toolId : container.selectedToolId;
			var tool = container.GetById(id);
			if (tool == null && !m_hasId)
			{
				id = container.GetMinId();
				tool = container.GetById(id);
			}
			if (tool == null)
			{
				return new List<OutputCommand>();
			}
			container.selectedToolId = id;
			return new List<OutputCommand> { new SelectToolOC(tool) };
		}
	}
}
