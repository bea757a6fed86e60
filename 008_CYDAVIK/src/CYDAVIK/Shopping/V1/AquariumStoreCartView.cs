/*
 * Cart view for the aquarium store, with no members beyond GenericCartView.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreCartView : GenericCartView
    {
    }
}
