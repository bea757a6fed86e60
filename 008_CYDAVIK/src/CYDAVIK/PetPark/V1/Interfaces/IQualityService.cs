namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with the Quality Service which provides quality settings for the Pet Park
    /// </summary>
    public interface IQualityService
    {
        /// <summary>
        /// The display size is used to choose quality settings.
        /// </summary>
        float DisplaySize();
    }
}
