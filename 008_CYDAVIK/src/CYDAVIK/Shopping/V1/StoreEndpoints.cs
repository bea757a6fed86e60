/*
 * Returns fixed endpoint name strings for category items, buying, Unity assets and the platform
 * store; each getter is virtual so a subclass can substitute its own, and CleanUp does nothing.
 */
using UnityEngine;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class StoreEndpoints : IStoreEndpoints
	{
		public StoreEndpoints()
		{
		}

		public virtual string GET_CATEGORY_ITEMS { get { return "shopping_get_category_items"; } }
		public virtual string GET_SHOPPING_BUY { get { return "shopping_buy"; } }
		public virtual string GET_UNITY_ASSETS { get { return "unity_get_assets"; } }
        public virtual string GET_PLATFORM_STORE { get { return "store_get"; } }

        public void CleanUp()
        {
            
        }
	}
}
