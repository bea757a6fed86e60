/*
 * Holds the cart's SKU list as a settable property, plus CleanUp.
 */
using System.Collections.Generic;

namespace CYDAVIK.Store.Interface
{
    public interface ICartModel
    {
        List<IItemSku> items { get; set; }
        void CleanUp();
    }
}
