/*
 * Output command that carries the palette container to select, together with an optional tick
 * handed to the base command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SelectPaletteOC : OutputCommand
	{
		public SelectPaletteOC()
		{
		}

		public SelectPaletteOC(ColorInfoContainer palette, int tick = 0) : base(tick)
		{
			this.palette = palette;
		}

		public ColorInfoContainer palette { get; set; }
	}
}
