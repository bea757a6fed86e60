/*
 * Categories controller for the aquarium store. It uses the generic categories logic with the
 * aquarium categories view interface and adds an injected aquarium constants reference.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Shopping.V1;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.UIServices.V1;
using CYDAVIK.Store;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreCategoriesController : GenericCategoriesController<Interface.IAquariumStoreCategoriesView>
    {
        /// <summary>
        /// The container fills this from the IAquariumStoreConstants binding in the store context.
        /// </summary>
        [Inject]
        protected Interface.IAquariumStoreConstants _constants;

        ~AquariumStoreCategoriesController()
        {
        }
    }
}
