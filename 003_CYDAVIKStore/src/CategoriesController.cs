/*
 * Category controller offering a category-changed callback and virtual select, deselect and
 * default-select hooks that are empty here, so subclasses supply the behavior.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class CategoriesController : Interface.ICategoriesController
{
	public CategoriesController() {}
	public Action<Interface.ICategory> OnCategoryChanged { get; set; }
	protected Interface.ICategoriesModel _model;
	public virtual void CategorySelected(Interface.ICategory newCategory) {}
	public virtual void CategoryDeselected(Interface.ICategory category) {}
	public virtual void CategorySelectDefault() {}
}
}
