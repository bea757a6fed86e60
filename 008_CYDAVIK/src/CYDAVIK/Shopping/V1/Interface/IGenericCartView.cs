using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Cart view; controllers run their delayed steps as coroutines on it.
    /// </summary>
    public interface IGenericCartView : IExtendedView, ICartView
    {
    }
}
