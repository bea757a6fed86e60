/*
 * Declares the categories view: a ScrollRect, a RectTransform and a base Transform, all settable.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IGenericCategoriesView : IView
    {
        ScrollRect ScrollRectCategories { get; set; }
        RectTransform RectTransformCategories { get; set; }
        Transform TransfromCategoryBase { get; set; }
    }
}
