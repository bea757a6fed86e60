using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.V1;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.UI {
	/// <summary>
	/// Layout element content fitter.
	/// This element class provides a way to fit provided rect to a parent layout.
	/// </summary>
	public class LayoutElementContentFitter : UIBehaviour, ILayoutElement
	{
		#region Fields

		/// <summary>
		/// Fit based on width property. When false will fill remaining width in a layout if ILayoutElement is not overriden
		/// </summary>
		[SerializeField]
		private bool _Width;

		/// <summary>
		/// Extra horizontal padding to add to fitted size
		/// </summary>
		[SerializeField]
		private float _paddingWidth;

		/// <summary>
		/// Fit based on height property. When false will fill remaining height in a layout if ILayoutElement is not overriden
		/// </summary>
		[SerializeField]
		private bool _Height;

		/// <summary>
		/// Extra vertical padding to add to fitted size
		/// </summary>
		[SerializeField]
		private float _paddingHeight;

		/// <summary>
		/// The rect transforms which will determine this object's largest element in width/height or both.
		/// </summary>
		[SerializeField]
		private RectTransform[] _rectsToFit;

		/// <summary>
		/// Values defaulting to -1 will be omitted when calculating fitted size. Values larger than -1 will
		/// be taken into account as minimum fitted size when processing the final layout fit.
		/// </summary>
		[SerializeField]
		private float _minimumWidth = -1;

		/// <summary>
		/// Values defaulting to -1 will be omitted when calculating fitted size. Values larger than -1 will
		/// be taken into account as maximum fitted size when processing the final layout fit.
		/// </summary>
		[SerializeField]
		private float _maximumWidth = -1;

		/// <summary>
		/// Values defaulting to -1 will be omitted when calculating fitted size. Values larger than -1 will
		/// be taken into account as minimum fitted size when processing the final layout fit.
		/// </summary>
		[SerializeField]
		private float _minimumHeight = -1;

		/// <summary>
		/// Values defaulting to -1 will be omitted when calculating fitted size. Values larger than -1 will
		/// be taken into account as maximum fitted size when processing the final layout fit.
		/// </summary>
		[SerializeField]
		private float _maximumHeight = -1;

		#endregion

		#region Properties

		public float flexibleHeight { get; private set; }

		public float flexibleWidth { get; private set; }

		public int layoutPriority { get; private set;}

		public float minHeight { get; private set;}

		public float minWidth { get; private set;}

		public float preferredHeight { get; private set;}

		public float preferredWidth { get; private set;}

		#endregion

		/// <summary>
		/// Both input passes compute both axes, so whichever runs first fills every value.
		/// </summary>
		public void CalculateLayoutInputHorizontal()
		{
			this.SetSize();
		}

		public void CalculateLayoutInputVertical()
		{
			this.SetSize();
		}

		#region Private Methods

		/// <summary>
		/// Cache the calculated size
		/// </summary>
		private void SetSize()
		{
			// 0 width should not be allowed but minimums and maximums can fall under it
			var finalWidth = 0f;
			// The sizes start at 0, so a minimum left at -1 loses the Max and has no effect.
			var finalHeight = 0f;

			// Set initial default min y 
			finalWidth = Mathf.Max(finalWidth, this._minimumWidth);
			finalHeight = Mathf.Max(finalHeight, this._minimumHeight);

			// Processing
			if (this._rectsToFit != null)
			{
				for (var i = 0; i < this._rectsToFit.Length; i++)
				{
					// Reads the current rects of the targets, so the result reflects their size
					// from the last layout, not one made in the same pass.
					finalWidth = Mathf.Max(finalWidth, this._rectsToFit[i].rect.width);
					finalHeight = Mathf.Max(finalHeight, this._rectsToFit[i].rect.height);
				}
			}

			// Padding
			finalWidth += this._paddingWidth;
			// Padding is added after the minimum but before the maximum. Widths of 80 and 120 with
			// padding 10 and max 100 give 100, not 130.
			finalHeight += this._paddingHeight;

			// Maximum checks
			// Max should never be 0, so this is fine
			if (this._maximumWidth > 0)
			{
				// A maximum of 0 or less is treated as unset.
				finalWidth = Mathf.Min(finalWidth, this._maximumWidth);
			}

			if (this._maximumHeight > 0)
			{
				finalHeight = Mathf.Min(finalHeight, this._maximumHeight);
			}

			// Set calculated final width
			if (this._Width)
			{
				// Only the fitted axis fixes min and preferred size with no flex.
				this.minWidth = finalWidth;
				this.preferredWidth = finalWidth;
				this.flexibleWidth = 0f;
			}
			else
			{
				// Only flexibleWidth changes here. minWidth and preferredWidth keep their last
				// values, 0 unless the axis was fitted before.
				this.flexibleWidth = 1f;
			}

			// Set calculated final height
			if (this._Height)
			{
				this.minHeight = finalHeight;
				this.preferredHeight = finalHeight;
				this.flexibleHeight = 0f;
			}
			else
			{
				this.flexibleHeight = 1f;
			}


		}

		#endregion
	}
}
