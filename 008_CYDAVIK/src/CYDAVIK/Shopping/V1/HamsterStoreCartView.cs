namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Hamster shop cart view with no changes to the generic cart view.
    /// </summary>
    public class HamsterStoreCartView : GenericCartView
    {
        public HamsterStoreCartView() : base() { }
    }
}
