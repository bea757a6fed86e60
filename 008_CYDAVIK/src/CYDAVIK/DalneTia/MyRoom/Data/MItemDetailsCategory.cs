/*
 * Pairs a category enum with a subcategory string, both set once in the constructor.
 */
using static CYDAVIK.DalneTia.MyRoom.Data.MModel;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MItemDetailsCategory 
	{
		public MCategoryTypes category;
		public string subcategory;

		public MItemDetailsCategory(MCategoryTypes category, string subcategory)
		{
			this.category = category;
			this.subcategory = subcategory;
		}
	}
}
