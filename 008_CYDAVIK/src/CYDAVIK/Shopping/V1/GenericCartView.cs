using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// The view component of the shopping cart.
    /// </summary>
    public class GenericCartView : ExtendedView, IGenericCartView
    {
        public GenericCartView() : base() { }
    }
}
