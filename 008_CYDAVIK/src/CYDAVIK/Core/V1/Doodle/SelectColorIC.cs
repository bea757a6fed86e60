using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Makes the colour the document's primary colour and the palette id the active one. Not kept
	/// in history.
	/// </summary>
	public class SelectColorIC : InputCommand
	{
		public SelectColorIC()
		{
		}

		public SelectColorIC(int colorId, Color color)
		{
			this.colorId = colorId;
			this.color = color;
		}

		public int colorId { get; set; }

		public Color color { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			if (doc != null)
			{
				doc.primaryColor = color;
				if (doc.palette != null)
				{
					doc.palette.ActiveColorId = colorId;
				}
			}
			return new List<OutputCommand> { new SelectColorOC(colorId, color) };
		}
	}
}
