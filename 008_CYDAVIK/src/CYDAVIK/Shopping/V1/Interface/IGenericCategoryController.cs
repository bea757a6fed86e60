/*
 * A single category that is both a store category and a view controller. It has a config index, an
 * audio path and Populate, whose done callback receives an IGenericCategoryController.
 */
using System;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IGenericCategoryController : IStoreCategory, IViewController
    {
        int ConfigIndex { get; set; }
        string AudioPath { get; set; }
        void Populate(Action<IGenericCategoryController> doneCallback);
    }
}
