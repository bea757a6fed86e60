/*
 * Keeps the store's categories along with a default and a currently selected one. Categories are
 * added once each, then looked up by navigation parameter or by type string. Each lookup returns
 * the first match in insertion order, or null when none match. CleanUp clears both selections,
 * cleans every category and drops the list.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.Store {

public class CategoriesModel : Interface.ICategoriesModel
{
    public CategoriesModel()
    {
        categories = new List<Interface.ICategory>();
    }
	private Interface.ICategory defaultCategory;
	private Interface.ICategory selectedCategory;
	private List<Interface.ICategory> categories;

	/// <summary>
	/// Contains uses the category's equality, so adding the same instance twice leaves a single
	/// entry.
	/// </summary>
	public void CategoryAdd(Interface.ICategory newCategory)
	{
		if (categories.Contains(newCategory) == false) {
			categories.Add(newCategory);
		}
	}
	public Interface.ICategory CategoryDefaultGet() { return defaultCategory; }
	public void CategoryDefaultSet(Interface.ICategory newCategory) { defaultCategory = newCategory; }
	public Interface.ICategory CategorySelectedGet() { return selectedCategory; }
	public void CategorySelectedSet(Interface.ICategory newCategory) { selectedCategory = newCategory; }
	/// <summary>
	/// Delegates the match to each category's NavParameterCheck; a category registered earlier wins
	/// over a later one with the same parameter.
	/// </summary>
	public Interface.ICategory CategoryGetFromNavParemeter(string nav)
	{
		Interface.ICategory returnValue = null;
		for (int i = 0; i < categories.Count; i ++) {
			if (categories[i].NavParameterCheck(nav)) {
				returnValue = categories[i];
				break;
			}
		}
		return returnValue;
	}
	
	public Interface.ICategory CategoryGetFromType(string type)
	{
		Interface.ICategory returnValue = null;
		for (int i = 0; i < categories.Count; i ++) {
			if (categories[i].Type == type) {
				returnValue = categories[i];
				break;
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Every category is cleaned before the list is dropped; any later call reaches a null list and
	/// throws NullReferenceException, so this must be the last call.
	/// </summary>
	public void CleanUp()
	{
		defaultCategory = null;
		selectedCategory = null;
		for (int i = 0, length = categories.Count; i < length; i++) {
			categories[i].CleanUp();
		}
		categories = null;
	}
}
}
