using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Selects a tool group of the toolbox; without an id the toolbox's selected group is sent
	/// again. An id the toolbox lacks selects no group (listeners get an empty group of that id).
	/// Not kept in history.
	/// </summary>
	public class SelectToolContainerIC : InputCommand
	{
		private bool m_hasId;

		public SelectToolContainerIC()
		{
		}

		public SelectToolContainerIC(int toolContainerId)
		{
			this.toolContainerId = toolContainerId;
			m_hasId = true;
		}

		public int toolContainerId { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var toolbox = (modelBase as DrawingModel).toolbox;
			int id = m_hasId ? toolContainerId : toolbox.selectedToolContainerId;
			toolbox.selectedToolContainerId = id;
			var container = toolbox.GetById(id);
			if (container == null)
			{
				container = new ToolContainer();
				container.id = id;
			}
			return new List<OutputCommand> { new SelectToolContainerOC(container) };
		}
	}
}
