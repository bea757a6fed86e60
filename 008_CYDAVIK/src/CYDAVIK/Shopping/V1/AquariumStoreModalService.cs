/*
 * Modal service for the aquarium store, using the StoreModalService behavior unchanged.
 */
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using CYDAVIK.UIServices;
using CYDAVIK.UIServices.V1;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreModalService : StoreModalService
    {
    }
}
