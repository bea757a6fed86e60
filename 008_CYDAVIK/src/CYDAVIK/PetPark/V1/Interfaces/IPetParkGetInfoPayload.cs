namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the data returned from the server when calling PetParkSkusServerEndpoint.GET_INFO
    /// </summary>
    public interface IPetParkGetInfoPayload
    {
        /// <summary>
        /// Everything needed to draw the park on entry comes from this one payload.
        /// </summary>
        IPetInfoPayload ActivePet { get; }
        IInteractionInfoPayload InteractionInfo { get; }
        /// <summary>
        /// The model exposes this value as DidLearnActivity.
        /// </summary>
        bool DidLearnInteraction { get; }
        IBadgeInfo BadgeInfo { get; }
        INextActivityInfo NextActivityInfo { get; }
    }
}
