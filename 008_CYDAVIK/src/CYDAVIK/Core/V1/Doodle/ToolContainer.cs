using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// One group of tools by id and its selected tool.
	/// </summary>
	public class ToolContainer : SerializableContainer<Tool>
	{
		public int selectedToolId { get; set; }

		public Tool GetSelectedTool()
		{
			return GetById(selectedToolId);
		}
	}
}
