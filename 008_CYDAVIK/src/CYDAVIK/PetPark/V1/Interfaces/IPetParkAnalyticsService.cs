/*
 * Pet park analytics events. They cover page views for the pet area and its modals, and mood
 * meter, petting and interaction events identified by pet sku and interaction type. They also
 * cover adoption, renaming, badges by pet member id and level, link clicks, and CleanUp.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	public interface IPetParkAnalyticsService
	{
        void SendPageViewPetArea();
        void SendPageViewFirstPetModal();
        void SendPageViewActivityBadgeModal();
        void SendPageViewPetLevelUpModal();
        void SendMoodMeterFilled(long petSku);
        void SendClickMoodMeter(long petSku);
        void SendClickPettingPet(long petSku, string interactionType);
        void InteractionStart(long petSku, string interactionType);
        void InteractionComplete(long petSku, string interactionType);
		void SendAdoptPet(long petSku);
        void SendUpdateName(long petSku);
        void SendBadgeEarned(long petMemberId, string petLevel);
        void SendLinkClick(string linkName);
		void CleanUp();
    }
}
