/*
 * Command reporting loaded subscription data as a single flag. Because the setter is private, only
 * the constructor can set it.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class SubscriptionDataLoaded : ICommand {
        public SubscriptionDataLoaded(bool isSubscribeToAbcMouse) {
            IsSubscribeToABCMouse = isSubscribeToAbcMouse;
        }

        public bool IsSubscribeToABCMouse { get; private set; }
    }
}
