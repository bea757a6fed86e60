/*
 * List controller whose only added member is Initialize.
 */
namespace CYDAVIK.PA.V4.Center
{
	using CYDAVIK.UIServices.V1.Interfaces;

	public interface IAssessmentCenterListViewController : IViewController
	{
		void Initialize();
	}
}
