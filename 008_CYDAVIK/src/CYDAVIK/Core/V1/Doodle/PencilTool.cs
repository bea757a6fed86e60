namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A thin hard pencil; the fill id names the grain texture it was designed with.
	/// </summary>
	public class PencilTool : Tool
	{
		public PencilTool()
		{
		}

		public PencilTool(int id, int fillTextureId) : base(id, 2, 1f)
		{
			this.fillTextureId = fillTextureId;
		}

		public int fillTextureId { get; set; }
	}
}
