using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Items list view that combines IView and IItemsView and adds a scroll GameObject and its
    /// controller.
    /// </summary>
    public interface IGenericItemsView : IView, IItemsView
    {
        GameObject ScrollGameObject { get; set; }
        IScrollController ScrollController { get; set; }
    }
}
