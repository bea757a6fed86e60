/*
 * Toy store cart view that inherits all its behavior from GenericCartView unchanged.
 */
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class ToyStoreCartView : GenericCartView
	{
	}
}
