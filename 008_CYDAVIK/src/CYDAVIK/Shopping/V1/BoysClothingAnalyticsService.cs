using CYDAVIK.Store;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
	/// <summary>
	/// service to handle the logging of analytics
	/// </summary>
	public class BoysClothingAnalyticsService : ClothingAnalyticsService
	{
		public BoysClothingAnalyticsService() : base()
		{
		}

		/// <summary>
		/// Area name sent with analytics events for this shop.
		/// </summary>
		public override string LINK_NAME_AREA
		{
			get { return "boy item shop"; }
		}
	}
}
