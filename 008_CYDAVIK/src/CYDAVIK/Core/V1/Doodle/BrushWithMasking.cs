namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A round drawing tool that paints only inside the region mask the controller gives it.
	/// </summary>
	public class BrushWithMasking : CircleBrushTool
	{
		public BrushWithMasking()
		{
		}

		public BrushWithMasking(int id, int size, float hardness, bool isSoft) : base(id, size, hardness, isSoft)
		{
		}
	}
}
