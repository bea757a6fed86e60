/*
 * Output command carrying a colour slot id and the colour to put in it; tick goes to OutputCommand
 * and defaults to 0.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SelectColorOC : OutputCommand
	{
		public SelectColorOC()
		{
		}

		public SelectColorOC(int colorId, Color newColor, int tick = 0) : base(tick)
		{
			this.colorId = colorId;
			this.newColor = newColor;
		}

		public int colorId { get; set; }

		public Color newColor { get; set; }
	}
}
