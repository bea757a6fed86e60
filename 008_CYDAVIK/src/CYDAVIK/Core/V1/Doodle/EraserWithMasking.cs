/*
 * EraserTool under another type name; both constructors pass straight to EraserTool and nothing is
 * overridden.
 */
namespace CYDAVIK.Core.V1.Doodle
{
	public class EraserWithMasking : EraserTool
	{
		public EraserWithMasking()
		{
		}

		public EraserWithMasking(int id, int size, float hardness) : base(id, size, hardness)
		{
		}
	}
}
