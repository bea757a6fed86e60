/*
 * Holds library screen state: user info, category list, general category audio, the shelf list
 * provider and the selected category. The state is filled by SetCategories and by the two Populate
 * overloads. SetCategories takes the same array-plus-dictionary shape that
 * IGetUserCategoriesPayload carries.
 */
namespace CYDAVIK.MyLibrary.V1.Models.Interfaces
{
	using System.Collections.Generic;
	using DataProviders.Interfaces;
	using Payloads.Interfaces;

	public interface ILibraryModel
	{
		IUserInfo UserInfo { get; }
		List<ICategory> Categories { get; }
		IGeneralCategoryInfo GeneralCategoryInfo { get; set; }
		IListDataProvider<IBookShelf> Shelves { get; }
		ICategoryInfo SelectedCategory { get; set; }

		void SetCategories(string[] categories, Dictionary<string, ICategoryKeyInfo> categoryInfoCollection);
		void Populate(IBuildLibraryPayload payload);
		void Populate(ICategoryInfo categoryInfo);
	}
}
