/*
 * Creates a new ICategory without arguments.
 */
namespace CYDAVIK.Store.Interface
{
    public interface ICategoryFactory
    {
        ICategory Create();
    }
}
