/*
 * Toy store modal service; every modal comes unchanged from StoreModalService.
 */
using UnityEngine;
using CYDAVIK.Store.Interface;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.Shopping.V1
{
	public class ToyStoreModalService : StoreModalService
	{

	}
}
