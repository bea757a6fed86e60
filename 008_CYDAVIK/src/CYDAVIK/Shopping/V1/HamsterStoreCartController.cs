using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Hamster shop cart; after a purchase its "go to" opens the player's hamster.
    /// </summary>
    public class HamsterStoreCartController : GenericCartController<HamsterStoreCartView>
    {
        public HamsterStoreCartController() : base() { }

        protected override void OnPurchaseCompleteGoTo()
        {
            base.OnPurchaseCompleteGoTo();

            Transmitter.instance.Send(new NavigationEventRequestedSC("MyHamster"));
        }
    }
}
