using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The interface for a question template's view, loaded from the template's prefab.
	/// </summary>
	public interface ITemplateView : IView
	{
	}
}
