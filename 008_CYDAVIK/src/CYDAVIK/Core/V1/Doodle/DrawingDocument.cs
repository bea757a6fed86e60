using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A picture being drawn: its size, layers, palette, labels, the primary colour, the selected
	/// layer and the number of difficulty levels. The history for undo comes from Document.
	/// </summary>
	public class DrawingDocument : Document
	{
		public DrawingDocument()
		{
			layers = new LayerContainer();
			palette = new ColorInfoContainer();
			labels = new LabelContainer();
			primaryColor = Color.black;
			selectedLayerId = -1;
		}

		public int width { get; set; }

		public int height { get; set; }

		public LayerContainer layers { get; set; }

		public ColorInfoContainer palette { get; set; }

		public LabelContainer labels { get; set; }

		public Color primaryColor { get; set; }

		public int selectedLayerId { get; set; }

		public int levelDifficultiesCount { get; set; }

		public int currentLevelDifficulty { get; set; }

		public static DrawingDocument CreateInstance(int width, int height)
		{
			var document = new DrawingDocument();
			document.width = width;
			document.height = height;
			document.InitHistory();
			return document;
		}

		/// <summary>
		/// The selected layer; null when no layer has that id.
		/// </summary>
		public Layer GetActiveLayer()
		{
			return layers == null ? null : layers.GetById(selectedLayerId);
		}
	}
}
