/*
 * Holds the platform store payload behind a virtual, settable property; CleanUp releases it by
 * setting it to null.
 */
using UnityEngine;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class StoreConfig : IStoreConfig
    {
        public StoreConfig()
		{
		}

		public virtual IPlatformStorePayload platformStorePayload { get; set; }

        public void CleanUp()
        {
            platformStorePayload=null;
        }
	}
}
