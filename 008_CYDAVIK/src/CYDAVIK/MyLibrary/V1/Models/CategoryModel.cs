/*
 * Holds a label that is set once through the constructor and is read-only from outside.
 */
using CYDAVIK.MyLibrary.V1.Models.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models
{
  public class CategoryModel : ICategoryModel
  {
    public CategoryModel(string label)
    {
      Label = label;
    }

    public string Label { get; private set; }
  }
}
