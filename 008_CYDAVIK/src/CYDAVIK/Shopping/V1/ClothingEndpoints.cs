/*
 * Supplies the endpoint name that the clothing API service passes to EndpointRequest for avatar
 * items.
 */
namespace CYDAVIK.Shopping.V1
{
	using Interface;

	public class ClothingEndpoints : StoreEndpoints, IClothingEndpoints
	{
		public ClothingEndpoints() : base()
        {
        }

		public virtual string GET_AVATAR_ITEMS
		{
			get
			{
				return "shopping_get_avatar_items";
			}
		}
	}
}
