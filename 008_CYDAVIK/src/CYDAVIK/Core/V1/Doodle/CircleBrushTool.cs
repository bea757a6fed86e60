using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A round brush of the given diameter; a soft brush fades towards its edge by its hardness.
	/// </summary>
	public class CircleBrushTool : Tool
	{
		public CircleBrushTool()
		{
		}

		public CircleBrushTool(int id, int size, float hardness, bool isSoft) : base(id, size, isSoft ? hardness : 1f)
		{
			this.isSoft = isSoft;
		}

		public bool isSoft { get; set; }
	}
}
