using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The interface for a ProgressBarViewController; the question panel holds it so the
	/// bar can be created on its view.
	/// </summary>
	public interface IProgressBarViewController : IViewController
	{
	}
}
