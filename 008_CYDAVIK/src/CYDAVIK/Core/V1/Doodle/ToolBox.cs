using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The tool groups of a drawing model and the selected group.
	/// </summary>
	public class ToolBox : SerializableContainer<ToolContainer>
	{
		public int selectedToolContainerId { get; set; }

		public ToolContainer GetCurrentTools()
		{
			return GetSelectedToolContainer();
		}

		public ToolContainer GetSelectedToolContainer()
		{
			return GetById(selectedToolContainerId);
		}
	}
}
