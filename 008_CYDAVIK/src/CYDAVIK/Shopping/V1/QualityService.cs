/*
 * Exposes QualityManager's display size through IQualityService; CleanUp does nothing.
 */
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class QualityService : QualityManager, IQualityService
	{
		public QualityService()
		{
		}

		public float DisplaySize()
		{
			return QualityManager.GetDisplaySize();
		}
		public void CleanUp()
		{
			
		}
	}
}
