namespace CYDAVIK.Shopping.V1 {
    using CYDAVIK.IOC.V1.UI;
	using CYDAVIK.Shopping.V1.Interface;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// The child paths given in ChildReference must match the prefab hierarchy names exactly,
	/// including spaces and the dash in "Category - Base".
	/// </summary>
	public class GirlsClothingCategoriesView : View, IGirlsClothingCategoriesView {
		public GirlsClothingCategoriesView () { }

		#region Collapsing Categories

		/// <summary>
		/// Gets the scroll rect categories.
		/// Use for toggle up/down action
		/// Holds the collapsing categories gameobject.
		/// </summary>
		[ChildReference("Item Categories")]
		public ScrollRect ScrollRectCategories { get; set; }

		/// <summary>
		/// Gets the rect transform categories.
		/// Use for resizing of categories view
		/// Holds the collapsing categories gameobject.
		/// </summary>
		/// <value>The rect transform categories.</value>
		[ChildReference("Item Categories")]
		public RectTransform RectTransformCategories { get; set; }



		/// <summary>
		/// Gets the transfrom category base
		/// </summary>
		[ChildReference("Item Categories/Item Scroll Area/Category - Base")]
		public Transform TransfromCategoryBase { get; set; }

		#endregion
    }
}
