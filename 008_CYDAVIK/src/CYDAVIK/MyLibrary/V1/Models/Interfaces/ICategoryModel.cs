/*
 * Category item that a pooled scroll rect can display, adding only a text Label.
 */
namespace CYDAVIK.MyLibrary.V1.Models.Interfaces
{
	using UIComponents.PooledScrollRect.V1.Interfaces;

	public interface ICategoryModel : IPooledScrollRectDataModel
    {
		string Label { get; }
    }
}
