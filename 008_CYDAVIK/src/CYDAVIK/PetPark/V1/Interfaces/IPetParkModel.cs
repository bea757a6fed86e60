namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the Model used by PetController
    /// </summary>
    public interface IPetParkModel
    {
        /// <summary>
        /// Populates the model with data for Pet Controller to use
        /// </summary>
        /// <param name="payload">Data returned from the server</param>
        void Populate(IPetParkGetInfoPayload payload);

        /// <summary>
        /// Call this before Populate is run again on a new payload.
        /// </summary>
        void CleanUp();

        IPetInfo ActivePet { get; }
        IInteractionInfo InteractionInfo { get; }
        IBadgeInfo BadgeInfo { get; }
        /// <summary>
        /// Settable, so a later interaction response can replace the next activity without
        /// repopulating the whole model.
        /// </summary>
        INextActivityInfo NextActivityInfo { get; set; }
        bool DidLearnActivity { get; }
    }
}
