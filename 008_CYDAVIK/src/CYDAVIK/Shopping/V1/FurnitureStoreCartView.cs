/*
 * Furniture store cart view that adds nothing to GenericCartView.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreCartView : GenericCartView
    {
        public FurnitureStoreCartView() : base()
        {
        }
    }
}
