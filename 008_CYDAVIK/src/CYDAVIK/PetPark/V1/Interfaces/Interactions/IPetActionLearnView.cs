namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the View of the learn pet action
    /// </summary>
    public interface IPetActionLearnView : IPetActionView
    {
    }
}
