namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A crayon: like the masked brush, but every fifth pixel of a fixed grain stays unpainted.
	/// </summary>
	public class CrayonWithMasking : CircleBrushTool
	{
		public CrayonWithMasking()
		{
		}

		public CrayonWithMasking(int id, int size, float hardness, bool isSoft) : base(id, size, hardness, isSoft)
		{
		}

		protected override void Plot(int x, int y, float coverage)
		{
			if ((x * 7 + y * 13) % 5 == 0)
			{
				return;
			}
			base.Plot(x, y, coverage);
		}
	}
}
