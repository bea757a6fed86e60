namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the Pet Info for a Pet which has been returned from the server
    /// </summary>
    public interface IPetParkFirstPetInfo
    {
        /// <summary>
        /// Sku identifies the offered pet; Name, ImagePath and AudioPath are for display and
        /// narration.
        /// </summary>
        long Sku { get; set; }
        string Name { get; set; }
        string ImagePath { get; set; }
        string AudioPath { get; set; }
    }
}
