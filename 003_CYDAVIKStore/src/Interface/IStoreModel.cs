/*
 * Holds a settable ticket count and a CleanUp method.
 */
namespace CYDAVIK.Store.Interface
{
    public interface IStoreModel
    {
		int tickets { get; set; }
	    void CleanUp();
    }

}
